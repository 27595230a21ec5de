/*
 * Keeps a pattern's spawn points as four parallel lists (transform, launch vector, colour,
 * inherited velocity), where index i in each list describes the same spawn. CheckLists creates
 * missing lists and pads colours with -1 and inherited velocities with zero up to the length of
 * vectors. AddSpawn appends to all four lists. RemoveSpawn destroys the spawn's child object and
 * removes the index from each list. Selected gizmos draw every spawn and its launch vector.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pattern : MonoBehaviour 
{
	public List<Transform> spawns;
	public List<Vector3> vectors;
	public List<int> colors;
	public List<Vector3> inheritedVelocities;

	void Start () 
	{
		CheckLists();
	}
	
	public void AddSpawn(Transform position, Vector3 vel)
	{
		AddSpawn(position, vel, -1, Vector3.zero);
	}

	public void AddSpawn(Transform position, Vector3 vel, Vector3 inheritedVelocity)
	{
		AddSpawn(position, vel, -1, inheritedVelocity);
	}
	
	/// <summary>
	/// Calls CheckLists first so that lists padded from older data stay aligned before the new
	/// entry is appended.
	/// </summary>
	public void AddSpawn (Transform position, Vector3 vel, int color, Vector3 inheritedVelocity)
	{
		CheckLists();
	
		spawns.Add(position);
		vectors.Add(vel);
		colors.Add(color);
		inheritedVelocities.Add(inheritedVelocity);
	} 
	
	public void RemoveSpawn(int index)
	{
		Transform trans = null;
		
		for(int i = 0; i < transform.childCount;i ++)
		{
			if(transform.GetChild(i) == spawns[index])
			{
				trans = transform.GetChild(i);
				break;
			}
		}
		
		if(Application.isEditor)
		{
			DestroyImmediate(trans.gameObject);
		}
		else
		{
			Destroy(trans.gameObject);
		}

		spawns.RemoveAt(index);
		vectors.RemoveAt(index);
		// These two lists are trimmed only when they reach the index, since they may be shorter
		// than vectors.
		if(colors != null && index < colors.Count)
		{
			colors.RemoveAt(index);
		}
		if(inheritedVelocities != null && index < inheritedVelocities.Count)
		{
			inheritedVelocities.RemoveAt(index);
		}

	}

	public void CheckLists()
	{
		if(spawns == null)
		{
			spawns = new List<Transform>();
		}
		
		if(vectors ==null)
		{
			vectors = new List<Vector3>();
		}
		
		if(colors == null)
		{
			colors = new List<int>(vectors.Count);
		}
		
		if(inheritedVelocities == null)
		{
			inheritedVelocities = new List<Vector3>();
		}
		
		// For example, 3 vectors and 1 colour gives two added -1 entries, and -1 is drawn green.
		while(colors.Count < vectors.Count)
		{
			colors.Add(-1);
		}
		
		// Spawns with no stored inherited velocity get none.
		while(inheritedVelocities.Count < vectors.Count)
		{
			inheritedVelocities.Add(Vector3.zero);
		}
	}
	
	void OnDrawGizmosSelected()
	{
		if(spawns == null)
		{
			return;
		}

		for(int i = 0; i < spawns.Count; i++)
		{
			// -1 is drawn green, 0 magenta and 1 blue. Any other value keeps the previous gizmo
			// colour.
			if(colors[i] == -1)
			{
				Gizmos.color = Color.green;
			}
			if(colors[i] == 0)
			{
				Gizmos.color = Color.magenta;
			}
			if(colors[i] == 1)
			{
				Gizmos.color = Color.blue;
			}
	
			Gizmos.DrawSphere(spawns[i].position, 1);

			
			// A red dot and a white line mark where the launch vector ends.
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(spawns[i].position + vectors[i], .3f);

			Gizmos.color = Color.white;
			Gizmos.DrawLine(spawns[i].position, spawns[i].position + vectors[i]);
		}
	}
}
