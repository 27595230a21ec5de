/*
 * Tests whether a renderer's bounding box lies at least partly inside the camera frustum.
 * Occlusion is not considered.
 */
using UnityEngine;

public static class RendererExtensions 
{
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
	{
        var planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
}
