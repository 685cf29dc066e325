/*
 * When MergeParent is ticked, one Update collects the world-space vertices of every mesh under
 * ParentToMerge, drops interior points, and traces the remaining outline into an ordered path; the
 * flag is then cleared. A PointsToSpawn instance then follows that path through iTween. Neighbours
 * are looked up at exact one-unit offsets within the same z, so the vertices are expected to sit
 * on a unit grid in one plane. CheckNextPointInPath builds AlignedPath recursively, taking each
 * chosen point out of the remaining list, and closes the loop back to the start once the list is
 * empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class MergeMesh : MonoBehaviour 
{
	public GameObject ParentToMerge;
	public bool MergeParent;

	public GameObject PointsToSpawn;
	public Color ColorOfPointsToSpawn;

	private int _security;

	List<Vector3> AlignedPath = new List<Vector3>();
	
	void Update () 
	{
		if(MergeParent)
		{
			combineMeshes(ParentToMerge);	
			
			MergeParent = false;
		}
	}
	
	public void combineMeshes(GameObject parent)
	{
		MeshFilter[] meshFilters = parent.GetComponentsInChildren<MeshFilter>();

		List<Vector3> CubesPos = new List<Vector3>();
		for (int i = 0; i < meshFilters.Length; i++) 
		{
			Vector3[] verts = meshFilters[i].mesh.vertices;
			
			for (int j = 0; j < verts.Length; j++) 
			{
				// Adjacent cubes share corners, so this list holds duplicates until the Distinct
				// below.
				CubesPos.Add(meshFilters[i].transform.TransformPoint(verts[j]));
			}
		}


		//Remove
		List<Vector3> PointsToRemove = new List<Vector3>();

		for (int i = 0; i < CubesPos.Count; i++) 
		{
			bool[] nei = new bool[4];

			if(CubesPos.Contains(new Vector3(CubesPos[i].x-1, CubesPos[i].y+1, CubesPos[i].z))){nei[0]= true;}
			if(CubesPos.Contains(new Vector3(CubesPos[i].x+1, CubesPos[i].y+1, CubesPos[i].z))){nei[1]= true;}

			if(CubesPos.Contains(new Vector3(CubesPos[i].x-1, CubesPos[i].y-1, CubesPos[i].z))){nei[2]= true;}
			if(CubesPos.Contains(new Vector3(CubesPos[i].x+1, CubesPos[i].y-1, CubesPos[i].z))){nei[3]= true;}

			// A point is interior when all four diagonal neighbours exist. With 2x2 unit cubes
			// spanning 0..2, point (1, 1) has (0, 0), (2, 0), (0, 2) and (2, 2) and is removed,
			// while edge point (1, 0) lacks (0, -1) and stays.
			if(nei[0] && nei[2] && nei[3] && nei[1])
			{
				PointsToRemove.Add(CubesPos[i]);
			}
		}


		for (int i = 0; i < PointsToRemove.Count; i++) 
		{
			// PointsToRemove holds one entry per duplicate, and each Remove takes out one copy, so
			// every copy of an interior point goes.
			CubesPos.Remove(PointsToRemove[i]);
		}

		List<Vector3> outlinePoints = CubesPos.Distinct().ToList();
		CubesPos = outlinePoints;

		// Fails on an empty list; the path starts at the first point and the point one unit above
		// it. Each merge traces a new path.
		AlignedPath.Clear();
		_security = 0;
		AlignedPath.Add(outlinePoints[0]);
		AlignedPath.Add(new Vector3(outlinePoints[0].x, outlinePoints[0].y+1, outlinePoints[0].z));

		// The first two path points are taken out of the remaining list so they are not visited
		// again; if no point lies one unit above the start, that Remove does nothing.
		outlinePoints.Remove(AlignedPath[0]);
		outlinePoints.Remove(AlignedPath[1]);


		CheckNextPointInPath(AlignedPath[0], AlignedPath[1], outlinePoints);

		Vector3[] arrayOfPath = AlignedPath.ToArray ();

		GameObject tracer = Instantiate(PointsToSpawn, AlignedPath[0], Quaternion.identity) as GameObject;
		// The tracer covers the whole path at constant speed over 10 seconds.
		iTween.MoveTo(tracer, iTween.Hash("path", arrayOfPath, "percent", 0, "time", 10, "easetype", iTween.EaseType.linear));

	}
	
	void AlignPath(List<Vector3> PathToAlign)
	{
		
	}

	void CheckNextPointInPath(Vector3 lastPoint, Vector3 currentPoint, List<Vector3> PathToAlignLeft)
	{
		// Counts the calls of one merge and stops recursion past 1000 calls.
		_security ++;
		Vector3 nextPoint = Vector3.zero;

		List<Vector3> poss = new List<Vector3>();

		// The candidates are the four axis neighbours still in the remaining list.
		if(PathToAlignLeft.Contains(new Vector3(currentPoint.x + 1, currentPoint.y, currentPoint.z)))
		{
			poss.Add(new Vector3(currentPoint.x + 1, currentPoint.y, currentPoint.z));
		}

		if(PathToAlignLeft.Contains(new Vector3(currentPoint.x - 1, currentPoint.y, currentPoint.z)))
		{
			poss.Add(new Vector3( currentPoint.x - 1, currentPoint.y, currentPoint.z));
		}

		if(PathToAlignLeft.Contains( new Vector3( currentPoint.x, currentPoint.y + 1, currentPoint.z)))
		{
			poss.Add(new Vector3(currentPoint.x, currentPoint.y + 1, currentPoint.z));
		}

		if(PathToAlignLeft.Contains(new Vector3(currentPoint.x, currentPoint.y - 1, currentPoint.z)))
		{
			poss.Add(new Vector3(currentPoint.x, currentPoint.y - 1, currentPoint.z));
		}


		if(poss.Count==1)
		{
			nextPoint = poss[0];
		}
		else if(poss.Count >1)
		{
			// With several candidates the walk prefers a left turn relative to travel: moving up
			// turns to -x, moving right turns to +y, moving down turns to +x, and moving left
			// turns to -y.
			if((currentPoint.y - lastPoint.y) == 1)
			{
				nextPoint = new Vector3(currentPoint.x-1, currentPoint.y, currentPoint.z);
			}

			if((currentPoint.y - lastPoint.y) == -1)
			{
				nextPoint = new Vector3(currentPoint.x+1, currentPoint.y, currentPoint.z);
			}

			if((currentPoint.x - lastPoint.x) == 1)
			{
				nextPoint = new Vector3(currentPoint.x, currentPoint.y+1, currentPoint.z);
			}

			if((currentPoint.x - lastPoint.x) == -1)
			{
				nextPoint = new Vector3(currentPoint.x, currentPoint.y-1, currentPoint.z);
			}

			// Without that turn the path goes straight on.
			if(!poss.Contains(nextPoint))
			{
				// For example, last (0, 0) and current (0, 1) give next (0, 2).
				nextPoint = currentPoint + (currentPoint - lastPoint);
			}
		}

		if(_security>1000)
		{
			return;
		}
		// No neighbour left means no next point, so tracing stops.
		if(poss.Count == 0)
		{
			return;
		}

		// The chosen point is appended and removed from the list, so it cannot be picked again.
		AlignedPath.Add(nextPoint);
		PathToAlignLeft.Remove (nextPoint);

		if(PathToAlignLeft.Count > 0)
		{
			CheckNextPointInPath(currentPoint,nextPoint,PathToAlignLeft);
		}
		else
		{
			// When every point has been used, the start point is appended to close the outline.
			AlignedPath.Add(AlignedPath[0]);
		}		
	}
}
