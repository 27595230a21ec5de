/*
 * Holds scene references set in the inspector. The cursor and the video panel camera are read
 * through game on every access, so game must be assigned.
 */
using UnityEngine;

public class GlobalReferenceSettings : Settings<GlobalReferenceSettings>
{
	public GameManager game;
	public IntakeMenuController intakeMenu;
	public MenuActionPair startMenu;

	public LockedCursorMover gameCursor
	{
		get { return game.guiManager.cursor; }
	}
	
	public Camera videoPanelCamera
	{
		get { return game.videoPanelCamera; }
	}
}
