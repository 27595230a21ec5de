/*
 * Reads player input each frame. While input is allowed and a cursor mover has been found, the
 * fire key spawns an absorber at the mover's position in the current colour. The colour-change
 * button cycles colorId and reports the new colour to the game manager.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public int colorId = 0;
	public int differentColors = 2;
	public float intakeRadius = 1.0f;
	public GameManager gameManager;
	public Camera playerCamera;
	public float xDistanceFromCamera;
	public bool showGUI = false;

	private LockedCursorMover _myMover;
	
	void Update()
	{
		// While the game manager blocks input, all input is ignored, including colour change.
		if (!gameManager.CheckIfPlayerInputAllowed())
		{
		    return;
		}
		// The mover is searched for lazily each frame until one exists. Until then _myMover is
		// null and firing does nothing.
		if (_myMover == null && FindObjectsOfType(typeof(LockedCursorMover)).Length > 0)
		{
		    _myMover = FindObjectsOfType(typeof(LockedCursorMover))[0] as LockedCursorMover;
		}
		
		if (gameManager.inputs.GetFireKeyInput() && _myMover != null && _myMover.gameObject.activeSelf && gameManager.CheckIfAllowAbsorber())
		{
		     gameManager.ReportFireInput();	
			 gameManager.SpawnAbsorber(_myMover.transform.position, colorId);			
		}
		
		
		// Change the selected color
		if (Input.GetButtonDown("Color Change"))
		{
		    ChangeColor();
		}
	}
	
	void OnDrawGizmos()
	{
		if(Application.isPlaying)
		{
			Gizmos.color = Color.red;
			// The gizmo radius comes from GameSettings, not from intakeRadius, so the debug slider
			// does not change it.
			Gizmos.DrawWireSphere(Vector3.zero, GameSettings.getSettings().intakeRadius);
		}
	}
	
	public void AbsorbEnemy(GameObject enemy)
	{
		Destroy(enemy.gameObject);
	}

	public void ChangeColor()
	{
		colorId++;
		// Wraps the colour around: with 2 colours, 0 becomes 1 and 1 becomes 0.
		if (colorId >= differentColors)
		{
			colorId -= differentColors;	
		}
		
		gameManager.ChangeColor(colorId);
	}
	
	private void ColorChange(int newColorId)
	{
	    // Sets colorId without telling the game manager, unlike ChangeColor.
	    colorId = newColorId;
	}

	void OnGUI()
	{
		if(!showGUI)
		{
			return;	
		}
		
		intakeRadius = GUI.HorizontalSlider( new Rect(250,30,150,30), intakeRadius, 0f, 5f);
		
		GUI.Label(new Rect(250,10,150,30), "Radius: " + intakeRadius);
	}

	public void SetMyMover(LockedCursorMover newMover)
	{
		// Setting the mover here skips the search in Update.
		_myMover = newMover;
	}
}
