// QuadTranslate: A component that shifts the position of a quad, while maintaining its visual integrity
//
// This may be used, for example, for parallaxing between multiple layers of clouds (see Menu Clouds for more detail)
//
// note: it is assumed that quadsToShift are ordered descending from what should be the right, to what should be the left

using UnityEngine;


public class QuadTranslater : MonoBehaviour
{
	//the speed by which quads are shifted left
	public float            translateSpeed = 1.0f;

	//optional bounds to use for visual comparison in the editor
	public Transform        leftBound;
	public Transform        rightBound;
	
	private GeometricPrimitive[]   _quadsToShift;
	
	//the current left and right most quads
	private int             _leftMostIndex;
	private int             _rightMostIndex;
		
	private float           _xOffset;
	
	// Use this for initialization
	void Start ()
	{
		//get all child quads
		_quadsToShift = GetComponentsInChildren<GeometricPrimitive>();
		
		//set the directional mod based on the quad's script, mainly for use in the editor
		if (_quadsToShift[0] is Quad) {
			// The 0.995 factor spaces quads slightly closer than their width so neighbours overlap
			// and no seam shows.
			_xOffset = (_quadsToShift[0] as Quad).size.x * 0.995f;
		}
		if (_quadsToShift[0] is BorderedQuad) {
			_xOffset = (_quadsToShift[0] as BorderedQuad).size.x * 0.995f;
		}

		//loop through our quads and place them out in a horizontal line. we can do so based on the test bounds
		float movePos = leftBound.position.x;
		foreach (GeometricPrimitive quad in _quadsToShift)
		{
			quad.transform.position = new Vector3(movePos, quad.transform.position.y, quad.transform.position.z);
			movePos += _xOffset; 
		}	
	}
	
	void FixedUpdate()
	{
		//only shift quad positions if the speed is moving off screen
		if (translateSpeed > 0) {
			//when moving left, switch the leftmost quad when it's off screen
			if (_quadsToShift[_leftMostIndex].transform.position.x < leftBound.position.x) {
				// With positive speed quads drift left; the one that crossed leftBound becomes the
				// rightmost and its successor becomes the leftmost.
				_rightMostIndex = _leftMostIndex;
				_leftMostIndex = (_leftMostIndex + 1 < _quadsToShift.Length ) ? _leftMostIndex + 1  : 0;
			}
		}
			
		if (translateSpeed < 0) {
			//when moving right, switch the rightmost quad when it's off screen
			if (_quadsToShift[_rightMostIndex].transform.position.x > rightBound.position.x) {
				// Mirror of the left case: the quad past rightBound wraps to become leftmost and
				// the index before it becomes rightmost.
				_leftMostIndex  = _rightMostIndex;
				_rightMostIndex = (_rightMostIndex > 0) ? _rightMostIndex - 1 : _quadsToShift.Length - 1;
			}
		}
		
		//move our leftmost quad
		_quadsToShift[_leftMostIndex].transform.Translate(Vector3.left * translateSpeed * Time.fixedDeltaTime);
		
		//store our left most transform.position for easier access
		float leftmostXPos = _quadsToShift[_leftMostIndex].transform.position.x;
		
		//move all other quads
		for (int j = 1; j < _quadsToShift.Length; j++)
		{
			//store the current index of the quad, to use for easy movement calculation
			int jIndex = _leftMostIndex + j;
			
			// Wraps the index around the array, e.g. with 4 quads and leftmost 3, j = 2 gives 5,
			// which becomes 1.
			if (jIndex >= _quadsToShift.Length)
			{
				jIndex -= _quadsToShift.Length;
			}
			
			// Each quad is placed at a fixed multiple of the spacing from the leftmost, so
			// positions never drift apart.
			_quadsToShift[jIndex].transform.position = new Vector3(j * _xOffset + leftmostXPos,
			    _quadsToShift[jIndex].transform.position.y, _quadsToShift[jIndex].transform.position.z);
		}
	}
}
