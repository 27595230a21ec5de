/*
 * Builds the end-of-level tablet layout. One configured pattern type is chosen at random and
 * turned into a list of positions in the XY plane, with every rotation taken about the Z axis.
 * Each shape is sized from the tablet count in GameplaySettings, and a pattern type with no case
 * yields an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelEndSpawnPattern 
{
	public PatternType type;
}

public class LevelEndSpawnPatterns : MonoBehaviour
{
	public LevelEndSpawnPattern[] patterns;

	public List<Vector3> GetRandomSpawnPattern () 
	{
		LevelEndSpawnPattern pattern = patterns[Random.Range(0, patterns.Length)];

		List<Vector3> outputPositions = new List<Vector3>();

		switch(pattern.type)
		{
			case PatternType.Circles:
				outputPositions = GetCircles(); break;
			case PatternType.Hexagon:
				outputPositions = GetHexagon(); break;
			case PatternType.Horseshoe:
				outputPositions = GetHorseshoe(); break;
			case PatternType.Rainbow:
				outputPositions = GetRainbow(); break;
			case PatternType.SpiralClockwise:
				outputPositions = GetSpiral(1); break;
			case PatternType.SpiralCounterClockwise:
				outputPositions = GetSpiral(-1); break;
			
		}

		return outputPositions;
	}

	private int numTablets { get{ return Settings<GameplaySettings>.Instance.levelEndTabletCount;}}

	private List<Vector3> GetCircles ()
	{
		List<Vector3> positions = new List<Vector3>();
		int numCircles = 2;
		float radius = 10;

		for (int c = 0; c<numCircles; c++)
		{
			Vector3 startPos = Random.insideUnitCircle.normalized * radius;
			// The loop count uses integer division, but the angle step uses float division. With
			// 13 tablets, each ring gets 6 positions about 55.4 degrees apart (360/6.5); with 12
			// tablets, 6 positions 60 degrees apart. Each ring starts at a random angle, and the
			// second ring is 1.5 times wider.
			for (int t = 0; t<numTablets/numCircles; t++)
			{
				positions.Add(startPos);
				startPos = Quaternion.AngleAxis(360f/((float)numTablets/numCircles), Vector3.forward) * startPos;
			}
			radius *= 1.5f;
		}

		return positions;
	}

	private List<Vector3> GetHexagon ()
	{
		List<Vector3> positions = new List<Vector3>();
		// Only whole rings of six are placed, each starting straight up: 20 tablets give 3 rings
		// of radius 11, 15 and 19, so 18 positions.
		int numLayers = numTablets/6;
		int numPerLayer = 6;
		float radius = 11;

		for (int l = 0; l<numLayers; l++)
		{
			Vector3 startPos = Vector3.up * radius;
			for (int t = 0; t<numPerLayer; t++)
			{
				positions.Add(startPos);
				startPos = Quaternion.AngleAxis(360f/numPerLayer, Vector3.forward) * startPos;
			}
			radius += 4;
		}

		return positions;
	}

	private List<Vector3> GetHorseshoe ()
	{
		List<Vector3> positions = new List<Vector3>();
		
		float radius = 12;
		float nonCircleArc = 60;

		Vector3 pos = Vector3.right * radius;
		pos = Quaternion.AngleAxis(nonCircleArc/2f, Vector3.forward) * pos; 

		// Dividing by count plus 2 leaves extra space past the last tablet. The start is rotated on
		// by half of the 60-degree opening and the steps go round from there, so the opening is at +X.
		float gap = (360f - nonCircleArc)/((float)numTablets + 2);

		// With 10 tablets the gap is 300/12 = 25 degrees, so positions run from 30 to 255 degrees.
		for (int t = 0; t<numTablets; t++)
		{
			positions.Add(pos);
			pos = Quaternion.AngleAxis(gap, Vector3.forward) * pos;
		}

		return positions;
	}

	private List<Vector3> GetRainbow ()
	{
		List<Vector3> positions = new List<Vector3>();
		int numLayers = 2;
		float radius = 10;

		for (int l = 0; l<numLayers; l++)
		{
			// Either start side rotates toward +Y, so both arcs lie over the top. With 12 tablets,
			// each arc has 6 positions 30 degrees apart, from 0 to 150 degrees off its start.
			float rightOrLeft = (Random.value < 0.5f ? 1 : -1);
			Vector3 startPos = (rightOrLeft * Vector3.right * radius);
			for (int t = 0; t<numTablets/numLayers; t++)
			{
				positions.Add(startPos);
				startPos = Quaternion.AngleAxis(rightOrLeft * (180f/(numTablets/numLayers)), Vector3.forward) * startPos;
			}
			radius += 3;
		}

		return positions;
	}

	private List<Vector3> GetSpiral (float direction)
	{
		List<Vector3> positions = new List<Vector3>();
		float radius = 8;
		float layerOffset = 1f/2f; 
		float turn = Random.Range(35f, 60f);

		Vector3 startPos = Random.insideUnitCircle.normalized * radius;
		// Each step turns by a random 35 to 60 degrees and moves out by half a unit, so tablet t
		// sits at radius 8 + 0.5t.
		for (int t = 0; t<numTablets; t++)
		{
			positions.Add(startPos);
			startPos = Quaternion.AngleAxis(direction * turn, Vector3.forward) * startPos;
			radius += layerOffset;
			startPos = startPos.normalized * radius;
		}
		return positions;
	}
}
