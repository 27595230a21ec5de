/*
 * Exposes the player's colour id. It finds the GameManager once and caches its player, and reads
 * as 0 while no GameManager or player exists.
 */
using UnityEngine;

public class ColorSettings : Settings<ColorSettings>
{
	public int defaultPaletteCount;
	
	private Player __player;
	
	private Player _player
	{
		get {
			if (__player == null)
			{
				GameManager game = (GameManager) FindObjectOfType(typeof(GameManager));
				if (game == null) return null;
				__player = game.player;
			}
			return __player;	
		}
	}

	public int playerColorId
	{
		get
		{
			if (_player == null) return 0;
			return _player.colorId;		
		}
	}
}
