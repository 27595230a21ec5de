/*
 * Switches which of two locked cursors is active, starting with the game cursor, and points both
 * at one camera.
 */
using UnityEngine;

public class CursorSwapper : MonoBehaviour
{
	public LockedCursorMover gameCursor;
	public LockedCursorMover menuCursor;
	public Camera camToUse;
	
	public void Start()
	{
		SetGameCursor();
	}
	
	public void SetMenuCursor()
	{
		gameCursor.gameObject.SetActive(false);
		menuCursor.gameObject.SetActive(true);
	}
	
	public void SetGameCursor()
	{
		gameCursor.gameObject.SetActive(true);
		menuCursor.gameObject.SetActive(false);
	}
	
	public void SetCamera(Camera cam)
	{
		// Both cursors share the camera, so switching between them keeps it.
		gameCursor.cameraToUse = menuCursor.cameraToUse = cam;
	}
}
