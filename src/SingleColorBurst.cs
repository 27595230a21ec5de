/*
 * A colour sweep that rises up the screen over effectTime and explodes pills of its colour (every
 * pill while invincible) lying between its starting height and its current height. Initialize must
 * run before Start, which uses the GameManager. Each frame it registers with ColorManager if not
 * yet done and tints its quads from the palette. When time runs out it sends the end event and is
 * destroyed 3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleColorBurst : MonoBehaviour, IColorizable
{
	public Quad[] colorizedQuads;
	public ParticleSystem particles;
	public float effectTime;
	public PaletteColorType colorOne;
	public PaletteColorType colorTwo;
	
	private bool registered = false;
	private PaletteColorType colorToUse;
	private Palette colors;
	private GameManager gameManager;
	private EnemyController enemies;

	private float time;
	private bool dying;

    private int colorId;

    private float lastY = float.PositiveInfinity;

    public void Initialize(GameManager gameManager, int colorId)
    {
        this.gameManager = gameManager;
        this.enemies = gameManager.enemies;
        this.colorId = colorId;
        SetColor(colorId);
    }
	
	void Start()
	{
		time = effectTime;
		
		Sfx burstSound = Settings<SfxSettings>.Instance.CreateSound("SingleColor");
		burstSound.transform.position = transform.position;
		burstSound.transform.parent = transform;
		burstSound.PlaySound();
		
		gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.MonochromeStart);
	}

	void Update()
	{
		// Registration waits until ColorManager exists and then happens once.
		if(!registered && ColorManager.instance != null)
		{
			ColorManager.instance.Register(this);
			registered = true;
		}

		if(colors != null)
		{
			foreach(Quad q in colorizedQuads)
			{
				q.color = colors.GetColor(colorToUse);	
			}	
		}

		// ratio goes from 1 to 0, so y rises from -30 to 40. Halfway (ratio 0.5) gives y 5. Once
		// time is negative, Lerp clamps y at 40.
		float ratio = time / effectTime;

		Vector3 pos = transform.position;
		pos.y = Mathf.Lerp(40, -30, ratio);
		transform.position = pos;

		time -= Time.deltaTime;

	    // lastY is set only on the first frame, so the kill band always starts at the starting
	    // height.
	    if (lastY == float.PositiveInfinity)
	    {
	        lastY = pos.y;
	    }

        if (!dying)
        {
            // If invincible kill all pills.
            List<Enemy> pillsToKill = enemies.GetAllOnScreenPillsByColor(colorId);
            if (gameManager.powerups.isInvincible)
            {
                pillsToKill = enemies.GetAllOnScreenPills();
            }
            foreach (Enemy e in pillsToKill)
            {
                // Both bounds are strict, so on the first frame the band is empty.
                if (e.transform.position.y > lastY && e.transform.position.y < pos.y)
                {
                    gameManager.ExplodePill(e, Settings<GameplaySettings>.Instance.singleColorBurstCountsToCombo);
                    gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.MonochromeKill);
                }
            }
        }

		if(time < 0 && !dying)
		{
			gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.MonochromeEnd);
			dying = true;	
			StartCoroutine( Die() );
		}
	}
	
	private IEnumerator Die()
	{
		yield return new WaitForSeconds(3);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Colour 0 uses colorOne and any other id uses colorTwo.
	/// </summary>
	public void SetColor(int colorID)
	{
		if(colorID == 0)
		{
			colorToUse = colorOne;
		}
		else
		{
			colorToUse = colorTwo;
		}

	}
	
	
	public void OnPaletteChanged(Palette colors)
	{
		this.colors = colors;	
	}
	
	public void OnDestroy()
	{
		if(ColorManager.instance != null)
		{
			ColorManager.instance.Unregister(this);
		}
	}
}
