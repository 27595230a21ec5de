/*
 * Builds a screen wipe from horizontal stripe pairs that slide apart from a central seam. Each row
 * has a left quad anchored at its right edge and a right quad anchored at its left edge.
 * Initialize rebuilds the stripes, and Jitter picks a random horizontal offset for each row.
 * Layout computes rest positions and thickness; Redraw pushes each pair apart by openingSize,
 * scaled per row from amountOpen and zipperFactor. Property setters clamp their value and rerun
 * only the steps it affects. Update reruns Layout and Redraw every frame while the attached
 * animation plays.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ScreenStripeTransition : MonoBehaviour {
	
	public BorderedQuad stripePrefab;
	[SerializeField] int _numStripes;
	public int numStripes {
		get { return _numStripes; }
		// An unchanged value returns early and skips the rebuild. Only a new stripe count needs
		// Initialize; the other setters relayout.
		set {
			if (value == _numStripes)
				return;
			
			_numStripes = Mathf.Clamp (value, 1, 100);
			
			Initialize ();
			Layout ();
			Redraw ();
		}
	}
	[SerializeField] float _stripeThickness;
	public float stripeThickness {
		get { return _stripeThickness; }
		set {
			if (value == _stripeThickness)
				return;
			
			_stripeThickness = Mathf.Clamp (value, 0.1f, 120);
			
			Layout ();
			Redraw ();
		}
	}
	[SerializeField] float _horizontalJitter;
	public float horizontalJitter {
		get { return _horizontalJitter; }
		set {
			if (value == _horizontalJitter)
				return;
			
			_horizontalJitter = Mathf.Clamp (value, 0, 120);
			
			Jitter ();
			Layout ();
			Redraw ();
		}
	}
	[SerializeField] float _gap;
	public float gap {
		get { return _gap; }
		set {
			if (value == _gap)
				return;
			
			_gap = Mathf.Clamp (value, -1, 10);
			
			Layout ();
			Redraw ();
		}
	}
	/// <summary>
	/// openingSize is the full sideways travel of a fully open row. amountOpen is used as an
	/// absolute value, and zipperFactor sets how many rows are partly open at once.
	/// </summary>
	public float openingSize;
	public float amountOpen;
	public float zipperFactor;
	
	[SerializeField] List<BorderedQuad> _stripesLeft;
	[SerializeField] List<BorderedQuad> _stripesRight;
	
	[SerializeField] float[] _jitterValues;
	[SerializeField] Vector3[] _destinationPositions;
	
	// Use this for initialization
	void Start () {
		// Stripes that were already serialised, for example from edit mode, are reused instead of
		// recreated.
		if (_stripesLeft == null || _stripesLeft.Count == 0)
			Initialize ();
		
		Layout ();
		Redraw ();
	}

	void Update ()
	{
		if (!animation.isPlaying)
			return;
		
		Layout ();
		Redraw ();
	}
	
	public void PlayWipe()
	{
		animation.Stop();
		animation.Rewind();
		animation.Play("GameStartWipe");
	}
	
	public void PlayOpen()
	{
		animation.Stop();
		animation.Rewind();
		animation.Play("GameStartOpen");
	}
	
	void Initialize() {
		if (_stripesLeft == null)
			_stripesLeft = new List<BorderedQuad> ();
		
		if (_stripesRight == null)
			_stripesRight = new List<BorderedQuad> ();
		
		// Without a prefab, the old stripes are kept and nothing is rebuilt.
		if (stripePrefab == null)
			return;
		
		while (_stripesLeft.Count > 0) {
			var stripe = _stripesLeft[0];
			DestroyStripe (stripe);
			_stripesLeft.RemoveAt (0);
		}
		
		while (_stripesRight.Count > 0) {
			var stripe = _stripesRight[0];
			DestroyStripe (stripe);
			_stripesRight.RemoveAt (0);
		}
		
		for (int i = 0; i < numStripes; i++) {
			var stripeLeft = Instantiate (stripePrefab) as BorderedQuad;
			stripeLeft.transform.rotation = transform.rotation;
			stripeLeft.transform.parent = transform;
			stripeLeft.anchor = GeometricAnchorPoint.MIDDLE_RIGHT;
			
			_stripesLeft.Add (stripeLeft);
			
			var stripeRight = Instantiate (stripePrefab) as BorderedQuad;
			stripeRight.transform.rotation = transform.rotation;
			stripeRight.transform.parent = transform;
			stripeRight.anchor = GeometricAnchorPoint.MIDDLE_LEFT;

			_stripesRight.Add (stripeRight);
		}
		
		Jitter ();	
	}
	
	void Jitter() {
		_jitterValues = new float[numStripes];
		
		for (int i = 0; i < numStripes; i++) {
			_jitterValues[i] = (Random.value - 0.5f) * _horizontalJitter;
		}
	}
	
	void Layout() {
		// Example: 4 stripes, thickness 10 and gap 2 give topPos (48 - 2) / 2 = 23, so the rows
		// sit at 23, 11, -1 and -13.
		float topPos = ((numStripes * (stripeThickness + gap)) - gap) / 2;
		
		float leftPos = 0;
		
		// Jitter values are created on demand if none exist yet.
		if (_jitterValues == null) Jitter ();
		
		_destinationPositions = new Vector3[numStripes * 2];
		
		for (int i = 0; i < numStripes; i++) {
			float jitter = _jitterValues [i];
			
			// Left rest positions fill indices 0 to n-1 and right ones n to 2n-1, each half a gap
			// from x = 0 plus that row's jitter.
			_destinationPositions[i] = new Vector3 (leftPos - 0.5f * _gap + jitter, topPos, 0);
			_destinationPositions[i + numStripes] = new Vector3 (leftPos + 0.5f * _gap + jitter, topPos, 0);
			
			_stripesLeft [i].transform.position = transform.TransformPoint(_destinationPositions[i]);
			_stripesRight [i].transform.position = transform.TransformPoint(_destinationPositions[i + numStripes]);
			
			_stripesLeft [i].size = new Vector2 (_stripesLeft [i].size.x, stripeThickness);
			_stripesRight [i].size = new Vector2 (_stripesRight [i].size.x, stripeThickness);
			
			topPos -= stripeThickness + _gap;
		}
	}
		
	void Redraw() {
		for (int i = 0; i < numStripes; i++) {
			float effectiveAmount = Mathf.Abs(amountOpen);
			
			// Lerp clamps t to 0..1, and t simplifies to (amount*n - i) / zipperFactor. Example: n
			// 10, zipperFactor 2, amount 0.5: row 0 is fully open, row 4 is half open, and row 5
			// is closed, so the opening runs from the top down.
			float factorOpen = Mathf.Lerp(0, 1, (((effectiveAmount * numStripes) - i) / numStripes) / (1f / numStripes * zipperFactor));				
			float openingAmount = openingSize * factorOpen;
			
			_stripesLeft [i].transform.position = transform.TransformPoint(_destinationPositions [i] + Vector3.left * openingAmount);
			_stripesRight [i].transform.position = transform.TransformPoint(_destinationPositions [i + numStripes] + Vector3.right * openingAmount);
		}
	}
	
	void DestroyStripe(BorderedQuad stripe) {
		if (stripe == null)
			return;
		
		// Edit mode needs DestroyImmediate, because Destroy is for play mode.
		if (Application.isPlaying) {
			Destroy (stripe.gameObject);
		} else {
			DestroyImmediate (stripe.gameObject);
		}
	}
}
