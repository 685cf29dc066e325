/*
 * When a cube squashes the player, moves the player to the nearest empty grid point of the
 * GridManager singleton, whose gridPoints dictionary is keyed by rounded integer positions with z
 * 0. MovePlayer first tries the cell one step along the squash direction, then one step against
 * it, then searches rings of eight offsets at growing distance. The order of the offsets depends
 * on which side of the cube's cell the player stands. Start must run first, because it builds the
 * offset tables and caches the controller and rigidbody.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerSquash : MonoBehaviour 
{
	public GameObject smokePuff;
	/// <summary>
	/// Eight unit offsets around a cell; MovePlayer replaces this with one of the two side tables
	/// below, which hold the same eight offsets in a different order.
	/// </summary>
	Vector3 [] dir;
	/// <summary>
	/// Checked when the player is left of the cell: straight left first, then right, up, down, then
	/// the diagonals.
	/// </summary>
	Vector3 [] dirOnLeftSide;
	Vector3 [] dirOnRightSide;

	CustomController controller;
	Rigidbody rigidBody;
	
	void Start () 
	{
		dir = new Vector3[8];
		dir[0] = new Vector3(-1,0,0);
		dir[1] = new Vector3(-1,1,0);
		dir[2] = new Vector3(0,1,0);
		dir[3] = new Vector3(1,1,0);
		dir[4] = new Vector3(1,0,0);
		dir[5] = new Vector3(1,-1,0);
		dir[6] = new Vector3(0,-1,0);
		dir[7] = new Vector3(-1,-1,0);

		dirOnLeftSide = new Vector3[8];
		dirOnLeftSide[0] = new Vector3(-1,0,0);
		dirOnLeftSide[1] = new Vector3(1,0,0);
		dirOnLeftSide[2] = new Vector3(0,1,0);
		dirOnLeftSide[3] = new Vector3(0,-1,0);
		dirOnLeftSide[4] = new Vector3(-1,-1,0);
		dirOnLeftSide[5] = new Vector3(-1,1,0);
		dirOnLeftSide[6] = new Vector3(1,1,0);
		dirOnLeftSide[7] = new Vector3(1,-1,0);

		dirOnRightSide = new Vector3[8];
		dirOnRightSide[0] = new Vector3(1,0,0);
		dirOnRightSide[1] = new Vector3(-1,0,0);
		dirOnRightSide[2] = new Vector3(0,1,0);
		dirOnRightSide[3] = new Vector3(0,-1,0);
		dirOnRightSide[4] = new Vector3(1,-1,0);
		dirOnRightSide[5] = new Vector3(1,1,0);
		dirOnRightSide[6] = new Vector3(-1,1,0);
		dirOnRightSide[7] = new Vector3(-1,-1,0);

		controller = GetComponent<CustomController>();
		rigidBody = GetComponent<Rigidbody>();	
	}

	public void Squash(Vector3 cubePos, Vector3 squashDir)
	{
		MovePlayer(cubePos, squashDir);
	}

	IEnumerator SqueezeCheckRoutine()
	{
		yield return new WaitForSeconds(2);
		
		SqueezeCheck(new Vector3(1,0,0));
		
		StartCoroutine(SqueezeCheckRoutine());
	}
	
	
	void SqueezeCheck(Vector3 direction)
	{
		CubeState cubeState = IsOnCube();
		
		if(cubeState != null)
		{
		}
	}
	
	public void MovePlayer(Vector3 currentPos, Vector3 direction)
	{
		Vector3 newPos = new Vector3(-1,-1,-1);

		int counter = 1;

		// Snaps the cube position to its grid cell, e.g. (3.4, 5.6, 2) becomes (3, 6, 0), so it
		// matches dictionary keys.
		currentPos = new Vector3(Mathf.RoundToInt(currentPos.x), Mathf.RoundToInt(currentPos.y), 0);
		GridPoint gridPoint;

		if(Singleton<GridManager>.Instance.gridPoints.TryGetValue(currentPos + direction, out gridPoint) && gridPoint.CubeItContains == null)
			newPos = currentPos + direction;

		// (-1,-1,-1) means "nothing found yet"; ring candidates built from currentPos always have
		// z 0, so none of them can equal it.
		if(newPos == new Vector3(-1,-1,-1))
			if(Singleton<GridManager>.Instance.gridPoints.TryGetValue(currentPos - direction, out gridPoint) && gridPoint.CubeItContains == null)
				newPos = currentPos - direction;

		if(transform.position.x < currentPos.x)
			dir = dirOnLeftSide;
		else
			dir = dirOnRightSide;

		// With the player exactly on the cell's x, Random.Range(0,2) returns 0 or 1 and picks a
		// side at random.
		if(transform.position.x == currentPos.x)
		{
			int randomSide = Random.Range(0,2);

			if(randomSide == 1)
				dir = dirOnLeftSide;
			else
				dir = dirOnRightSide;
		}


		int counterDebug = 0;

		while(newPos == new Vector3(-1,-1,-1) && counterDebug < 100)
		{
			for(int i = 0; i < dir.Length; i++)
			{
				// Ring k scales each offset by k, e.g. with k = 2 and offset (1,1) the candidate
				// is currentPos + (2,2).
				Vector3 posToCheck = currentPos + dir[i] * counter;
				Vector3 outOfGridPosToCheck = posToCheck;

				posToCheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(posToCheck);

				// A candidate counts only if SeeIfPointToCheckIsOutOfGrid returned it unchanged
				// and its grid point holds no cube.
				if(outOfGridPosToCheck == posToCheck)
					if(Singleton<GridManager>.Instance.gridPoints.TryGetValue(posToCheck, out gridPoint) && gridPoint.CubeItContains == null)
					{
						newPos = posToCheck;
						// Exits only the for loop; the while condition then ends the search
						// because newPos is set.
						break;
					}
			}

			counter ++;
			counterDebug ++;
		}



		// After 100 failed passes newPos is still the sentinel, and the player is not moved.
		if(counterDebug >= 100)
			Debug.LogError("Loop for free space didnt work out");

		// Slides the player to the free cell over 0.15 s.
		if(newPos != new Vector3(-1,-1,-1))
			iTween.MoveTo(gameObject,iTween.Hash("position", newPos, "time", 150f * 0.001f));
	}


	private CubeState IsOnCube()
	{
		CubeState cubeState = null;

		// Checks a 0.05-radius sphere at the player; if several colliders on layer 8 overlap, the
		// last one in the result wins, and null comes back when none do.
		Collider[] hits = Physics.OverlapSphere(transform.position , 0.05f);
		for (int i = 0; i < hits.Length; i++) 
		{
			if(hits[i].gameObject.layer == 8)
			{
				cubeState = hits[i].GetComponent<CubeState>();
			}
		}

		return cubeState;
	}
	
	IEnumerator MoveToPos(Vector3 PosToMoveTo)
	{
		// Controller and gravity are off for the 0.25 s tween so they don't fight the movement;
		// both are turned back on afterwards.
		controller.enabled = false;

		rigidBody.useGravity = false;
		iTween.MoveTo(gameObject,iTween.Hash("position", PosToMoveTo, "time", 250f * 0.001f));
		yield return new WaitForSeconds(250f * 0.001f);

		controller.enabled = true;
		rigidBody.useGravity = true;
	}

}
