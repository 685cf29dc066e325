/*
 * Draws a combo's countdown as a coloured trail pointer that travels once around the outline of
 * the combo's cubes. CreateVisualTimer gathers the corner points of every combo cube, drops
 * corners inside the shape or around enclosed one-cell gaps, picks a start edge beside the cell at
 * positionOfCubeForTarget and calls CheckNextPointInPath, which walks the remaining corners
 * recursively into AlignedPath, following the grid's wrap-around. The pointer is spawned at the
 * first waypoint and MoveToNextPoint chains iTween moves through the waypoints, each lasting the
 * remaining combo time split over the segments left. Unpause restarts the current segment from
 * where the pointer stands and ImmediateStopTimer removes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VisualComboTimer : MonoBehaviour {
	/// <summary>
	/// Waypoints the pointer has already left, appended by MoveToNextPoint in travel order.
	/// </summary>
	internal List<Vector3> AlignedPathPassedThrough = new List<Vector3>();
	/// <summary>
	/// Depth given to every path point; it is private and only read, so it stays 0.
	/// </summary>
	private float zDeepnessOfline;
	/// <summary>
	/// Counts CheckNextPointInPath calls; the walk stops once it exceeds 50.
	/// </summary>
	private int _security;
	/// <summary>
	/// Outline candidates, each a cube centre offset by 0.5 on both axes; as a set it keeps a
	/// corner shared by touching cubes once, so two side-by-side cubes give 6 points, not 8.
	/// </summary>
	private HashSet<Vector3> ListOfPointsToGoThrough = new HashSet<Vector3>();

	/// <summary>
	/// Ordered waypoints: the two start corners, each walked corner, then the first corner again
	/// when the loop closes.
	/// </summary>
	internal List<Vector3> AlignedPath = new List<Vector3>();

	/// <summary>
	/// Pointer instance whose TrailRenderer draws the line; MoveToNextPoint stops chaining once it
	/// is destroyed.
	/// </summary>
	internal GameObject timerObject;
	internal List<Vector3> listofPoints = new List<Vector3>();
	/// <summary>
	/// Index into AlignedPath of the waypoint the pointer is currently heading for.
	/// </summary>
	private int currentWaypoint;
	/// <summary>
	/// Combo being traced, kept so MoveToNextPoint and Unpause can read its ComboTimer later.
	/// </summary>
	private ComboMain comboMainRef2;
	private Vector3[] waypoints;
	private Vector3[] fourDirectionsHalfDiag;
	private Vector3[] fourDirections;
	private Color thisColor;
	private float timeLeft;

	private void Awake() {
		// Corner offsets ordered bottom-left, top-left, top-right, bottom-right; index i also
		// names the cell diagonally past a corner in that direction, which is how boolDirs is read
		// in CheckNextPointInPath.
		fourDirectionsHalfDiag = new Vector3[4];
		fourDirectionsHalfDiag[0] = new Vector3(-0.5f, -0.5f, 0);
		fourDirectionsHalfDiag[1] = new Vector3(-0.5f, 0.5f, 0);
		fourDirectionsHalfDiag[2] = new Vector3(0.5f, 0.5f, 0);
		fourDirectionsHalfDiag[3] = new Vector3(0.5f, -0.5f, 0);
		// Unit steps ordered left, up, right, down; when several neighbours qualify in
		// CheckNextPointInPath, the last one in this order is the default pick.
		fourDirections = new Vector3[4];
		fourDirections[0] = new Vector3(-1, 0, 0);
		fourDirections[1] = new Vector3(0, 1, 0);
		fourDirections[2] = new Vector3(1, 0, 0);
		fourDirections[3] = new Vector3(0, -1, 0);
	}

	public void ImmediateStopTimer() {
		// The tween is stopped so no oncomplete callback fires; the trail is hidden at once
		// because Destroy only takes effect at the end of the frame.
		if (timerObject != null) {
			iTween.Stop(timerObject);
			timerObject.GetComponent<TrailRenderer>().enabled = false;
			Destroy(timerObject);
		}
	}

	public void StartCreateVisualTimer(ComboMain comboMainRef) {
		CreateVisualTimer(comboMainRef);
	}

	/// <summary>
	/// Delays creation by at least one frame; the caller has to run it with StartCoroutine.
	/// </summary>
	public IEnumerator WaitBeforeCreateVisualTimer(ComboMain comboMainRef) {
		yield return new WaitForSeconds(0.001f);
		CreateVisualTimer(comboMainRef);
	}

	/// <summary>
	/// Expects lastBlockAdded.direction to be one of the four unit steps; any other value adds no
	/// start edge and the read of AlignedPath[1] fails.
	/// </summary>
	public void CreateVisualTimer(ComboMain comboMainRef) {
		comboMainRef2 = comboMainRef;
		List<Vector3> fourPointsDiag = new List<Vector3>();
		// Corners of the cell one step from positionOfCubeForTarget along the last block's
		// direction; two of them become the start edge.
		for (int i = 0; i < fourDirectionsHalfDiag.Length; i++) {
			Vector3 position = comboMainRef.positionOfCubeForTarget + comboMainRef.lastBlockAdded.direction + fourDirectionsHalfDiag[i];
			position = new Vector3(position.x, position.y, zDeepnessOfline);
			fourPointsDiag.Add(position);
		}
		// Corners of every combo cube, flattened onto the line's depth.
		foreach (CubeState cube in comboMainRef.cubesInCombo) {
			Vector3 truePos = cube.truePosition;
			for (int i = 0; i < fourDirectionsHalfDiag.Length; i++) {
				Vector3 position = truePos + fourDirectionsHalfDiag[i];
				position = new Vector3(position.x, position.y, zDeepnessOfline);
				ListOfPointsToGoThrough.Add(position);
			}
		}
		// Interior corners: a corner whose four diagonal corners are all candidates and whose four
		// surrounding cells all hold combo cubes lies inside the shape, like the centre corner of
		// a 2x2 block, and is dropped.
		HashSet<Vector3> toRemove = new HashSet<Vector3>();
		foreach (Vector3 item in ListOfPointsToGoThrough) {
			bool[] boolDirs = new bool[4];
			for (int i = 0; i < fourDirectionsHalfDiag.Length; i++) {
				Vector3 point = item + fourDirectionsHalfDiag[i] * 2;
				if (ListOfPointsToGoThrough.Contains(point)) {
					boolDirs[i] = true;
				}
			}
			if (boolDirs[0] && boolDirs[2] && boolDirs[3] && boolDirs[1]) {
				bool deleted = false;
				for (int i = 0; i < fourDirectionsHalfDiag.Length; i++) {
					if (!comboMainRef2.cubesInCombo.Contains(Singleton<GridManager>.Instance.gridPoints[item + fourDirectionsHalfDiag[i]].CubeItContains)) {
						deleted = true;
					}
				}
				if (!deleted) {
					toRemove.Add(item);
				}
			}
		}
		// One-cell holes: a neighbouring cell, wrapped onto the grid, that holds no combo cube but
		// whose four wrapped neighbours all appear in truePositionOfAllCubes is collected in
		// toDel.
		foreach (CubeState cube in comboMainRef2.cubesInCombo) {
			bool isBreaking;
			List<Vector3> toDel = new List<Vector3>();
			for (int i = 0; i < fourDirections.Length; i++) {
				isBreaking = false;
				Vector3 point = cube.truePosition + fourDirections[i];
				point = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(point);
				if (Singleton<GridManager>.Instance.gridPoints[point].CubeItContains == null || !comboMainRef2.cubesInCombo.Contains(Singleton<GridManager>.Instance.gridPoints[point].CubeItContains)) {
					for (int j = 0; j < fourDirections.Length; j++) {
						Vector3 pointToCheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(point + fourDirections[j]);
						if (!comboMainRef2.truePositionOfAllCubes.Contains(pointToCheck)) {
							isBreaking = true;
							break;
						}
					}
					if (!isBreaking) {
						toDel.Add(point);
					}
				}
			}
			// Each hole corner is dropped when the cell diagonally beyond it holds a combo cube.
			// With eight cubes ringing one empty cell, the gap's four corners go and only the
			// outer 3x3 border is left.
			for (int i = 0; i < toDel.Count; i++) {
				Vector3 pointToCheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(toDel[i] + new Vector3(-1, 1, 0));
				if (comboMainRef2.cubesInCombo.Contains(Singleton<GridManager>.Instance.gridPoints[pointToCheck].CubeItContains)) {
					toRemove.Add(toDel[i] + new Vector3(-0.5f, 0.5f, 0));
				}
				pointToCheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(toDel[i] + new Vector3(1, 1, 0));
				if (comboMainRef2.cubesInCombo.Contains(Singleton<GridManager>.Instance.gridPoints[pointToCheck].CubeItContains)) {
					toRemove.Add(toDel[i] + new Vector3(0.5f, 0.5f, 0));
				}
				pointToCheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(toDel[i] + new Vector3(1, -1, 0));
				if (comboMainRef2.cubesInCombo.Contains(Singleton<GridManager>.Instance.gridPoints[pointToCheck].CubeItContains)) {
					toRemove.Add(toDel[i] + new Vector3(0.5f, -0.5f, 0));
				}
				pointToCheck = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(toDel[i] + new Vector3(-1, -1, 0));
				if (comboMainRef2.cubesInCombo.Contains(Singleton<GridManager>.Instance.gridPoints[pointToCheck].CubeItContains)) {
					toRemove.Add(toDel[i] + new Vector3(-0.5f, -0.5f, 0));
				}
			}
		}
		foreach (Vector3 item in toRemove) {
			ListOfPointsToGoThrough.Remove(item);
		}

		// The start edge is the side that cell shares with the positionOfCubeForTarget cell, taken
		// clockwise around the latter: direction (-1,0,0) gives the bottom-right then top-right
		// corner of the left-hand cell.
		if (comboMainRef.lastBlockAdded.direction == new Vector3(-1, 0, 0)) {
			AlignedPath.Add(fourPointsDiag[3]);
			AlignedPath.Add(fourPointsDiag[2]);
		} else if (comboMainRef.lastBlockAdded.direction == new Vector3(1, 0, 0)) {
			AlignedPath.Add(fourPointsDiag[1]);
			AlignedPath.Add(fourPointsDiag[0]);
		} else if (comboMainRef.lastBlockAdded.direction == new Vector3(0, -1, 0)) {
			AlignedPath.Add(fourPointsDiag[2]);
			AlignedPath.Add(fourPointsDiag[1]);
		} else if (comboMainRef.lastBlockAdded.direction == new Vector3(0, 1, 0)) {
			AlignedPath.Add(fourPointsDiag[0]);
			AlignedPath.Add(fourPointsDiag[3]);
		}
		// Both start corners leave the candidate set so the walk cannot step back onto them;
		// currentDir steers the first choice at a fork.
		Vector3 currentDir = AlignedPath[1] - AlignedPath[0];
		ListOfPointsToGoThrough.Remove(AlignedPath[0]);
		ListOfPointsToGoThrough.Remove(AlignedPath[1]);
		CheckNextPointInPath(AlignedPath[1], ListOfPointsToGoThrough, currentDir);
		// The pointer starts on the first start corner, so the first move runs along the start
		// edge.
		timerObject = Instantiate(Singleton<ComboManager>.Instance.comboVisualTimerPointer, AlignedPath[0], Quaternion.identity) as GameObject;

		// playerWinning counts from 1, hence the -1 when indexing playerColors.
		thisColor = Singleton<PlayerColorsManager>.Instance.playerColors[comboMainRef.playerWinning - 1].playerColorSat;
		timerObject.GetComponent<TrailRenderer>().material.color = thisColor;
		timerObject.GetComponent<TrailRenderer>().sortingLayerName = "Default";
		timerObject.GetComponent<TrailRenderer>().sortingOrder = 2;
		// With index 0, the first call records the start corner and moves toward AlignedPath[1].
		currentWaypoint = 0;
		MoveToNextPoint();
	}

	public void MoveToNextPoint() {
		// Ends at the last waypoint, which after a closed walk is the start corner again, or once
		// the pointer has been destroyed.
		if (currentWaypoint >= AlignedPath.Count - 1) {
			return;
		}
		if (timerObject == null) {
			return;
		}
		AlignedPathPassedThrough.Add(AlignedPath[currentWaypoint]);
		currentWaypoint++;
		// Remaining combo time divided by remaining segments; with 6s left and 3 segments left
		// each takes 2s.
		float timerTime = comboMainRef2.ComboTimer / (AlignedPath.Count - currentWaypoint);
		// oncomplete calls this method again on this object, so segments chain one after another
		// until the final waypoint.
		iTween.MoveTo(timerObject.gameObject,
			iTween.Hash("position", AlignedPath[currentWaypoint],
						"time", timerTime,
						"easetype", iTween.EaseType.linear,
						"oncompletetarget", gameObject,
						"oncomplete", "MoveToNextPoint"));
	}

	public void Unpause() {
		// Restarts the current segment scaled by the share of it still ahead: 2 s per segment with
		// 0.25 of a unit-length segment left gives 0.5 s. Needs currentWaypoint of at least 1 and
		// a live pointer, so MoveToNextPoint must have run.
		float timerTime = comboMainRef2.ComboTimer / (AlignedPath.Count - currentWaypoint);
		float segmentLength = Vector3.Distance(AlignedPath[currentWaypoint - 1], AlignedPath[currentWaypoint]);
		float distanceLeft = Vector3.Distance(timerObject.transform.position, AlignedPath[currentWaypoint]);
		float newTimerTime = timerTime * distanceLeft / segmentLength;
		iTween.MoveTo(timerObject.gameObject,
					iTween.Hash("position", AlignedPath[currentWaypoint],
					"time", newTimerTime,
					"easetype", iTween.EaseType.linear,
					"oncompletetarget", gameObject,
					"oncomplete", "MoveToNextPoint"));
	}

	/// <summary>
	/// Greedy recursive walk: from currentPoint it picks a neighbouring corner still in
	/// PathToAlignLeft, appends it to AlignedPath, removes it and any wrapped copy, and recurses
	/// with the step taken as curDir until no candidates remain.
	/// </summary>
	private void CheckNextPointInPath(Vector3 currentPoint, HashSet<Vector3> PathToAlignLeft, Vector3 curDir) {
		_security++;
		Vector3 direction = Vector3.zero;
		Vector3 nextpoint = Vector3.zero;
		HashSet<Vector3> nextPossiblePoint = new HashSet<Vector3>();
		// A neighbour qualifies if it, or its copy shifted by minMaxX.y across x or minMaxY.y
		// across y, is still a candidate; the unshifted position is recorded, so the path may run
		// past the border.
		for (int i = 0; i < fourDirections.Length; i++) {
			Vector3 posInADir = currentPoint + fourDirections[i];
			if (PathToAlignLeft.Contains(currentPoint + fourDirections[i])) {
				nextPossiblePoint.Add(currentPoint + fourDirections[i]);
				nextpoint = currentPoint + fourDirections[i];
				direction = fourDirections[i];
			} else if (PathToAlignLeft.Contains(new Vector3(posInADir.x - Singleton<GridManager>.Instance.minMaxX.y, posInADir.y, posInADir.z))) {
				nextpoint = currentPoint + fourDirections[i];
				nextPossiblePoint.Add(nextpoint);
				direction = fourDirections[i];
			} else if (PathToAlignLeft.Contains(new Vector3(posInADir.x + Singleton<GridManager>.Instance.minMaxX.y, posInADir.y, posInADir.z))) {
				nextpoint = currentPoint + fourDirections[i];
				nextPossiblePoint.Add(nextpoint);
				direction = fourDirections[i];
			} else if (PathToAlignLeft.Contains(new Vector3(posInADir.x, posInADir.y + Singleton<GridManager>.Instance.minMaxY.y, posInADir.z))) {
				nextpoint = currentPoint + fourDirections[i];
				nextPossiblePoint.Add(nextpoint);
				direction = fourDirections[i];
			} else if (PathToAlignLeft.Contains(new Vector3(posInADir.x, posInADir.y - Singleton<GridManager>.Instance.minMaxY.y, posInADir.z))) {
				nextpoint = currentPoint + fourDirections[i];
				nextPossiblePoint.Add(nextpoint);
				direction = fourDirections[i];
			}
		}
		GridPoint pointTOCheck = null;
		bool[] boolDirs = new bool[4];
		// At a fork the order is left turn, straight on, then right turn relative to curDir, each
		// taken only if the cell on its right-hand side holds a combo cube, which keeps the combo
		// on the right as the clockwise start does. Heading up, a step left needs the top-left
		// cell, straight up the top-right and a step right the bottom-right.
		if (nextPossiblePoint.Count > 1) {
			for (int i = 0; i < fourDirectionsHalfDiag.Length; i++) {
				Vector3 point = Singleton<GridManager>.Instance.SeeIfPointToCheckIsOutOfGrid(currentPoint + fourDirectionsHalfDiag[i]);
				if (Singleton<GridManager>.Instance.gridPoints.TryGetValue(point, out pointTOCheck) && pointTOCheck.CubeItContains != null &&
					comboMainRef2.cubesInCombo.Contains(pointTOCheck.CubeItContains)) {
					boolDirs[i] = true;
				}
			}
			if (curDir == new Vector3(0, 1, 0)) {
				if (nextPossiblePoint.Contains(new Vector3(currentPoint.x - 1, currentPoint.y, currentPoint.z)) && boolDirs[1]) {
					nextpoint = new Vector3(currentPoint.x - 1, currentPoint.y, currentPoint.z);
					direction = new Vector3(-1, 0, 0);
				} else if (nextPossiblePoint.Contains(new Vector3(currentPoint.x, currentPoint.y + 1, currentPoint.z)) && boolDirs[2]) {
					nextpoint = new Vector3(currentPoint.x, currentPoint.y + 1, currentPoint.z);
					direction = new Vector3(0, 1, 0);
				} else if (nextPossiblePoint.Contains(new Vector3(currentPoint.x + 1, currentPoint.y, currentPoint.z)) && boolDirs[3]) {
					nextpoint = new Vector3(currentPoint.x + 1, currentPoint.y, currentPoint.z);
					direction = new Vector3(1, 0, 0);
				}
			}
			if (curDir == new Vector3(0, -1, 0)) {
				if (nextPossiblePoint.Contains(new Vector3(currentPoint.x + 1, currentPoint.y, currentPoint.z)) && boolDirs[3]) {
					nextpoint = new Vector3(currentPoint.x + 1, currentPoint.y, currentPoint.z);
					direction = new Vector3(1, 0, 0);
				} else if (nextPossiblePoint.Contains(new Vector3(currentPoint.x, currentPoint.y - 1, currentPoint.z)) && boolDirs[0]) {
					nextpoint = new Vector3(currentPoint.x, currentPoint.y - 1, currentPoint.z);
					direction = new Vector3(0, -1, 0);
				} else if (nextPossiblePoint.Contains(new Vector3(currentPoint.x - 1, currentPoint.y, currentPoint.z)) && boolDirs[1]) {
					nextpoint = new Vector3(currentPoint.x - 1, currentPoint.y, currentPoint.z);
					direction = new Vector3(-1, 0, 0);
				}
			}
			if (curDir == new Vector3(1, 0, 0)) {
				if (nextPossiblePoint.Contains(new Vector3(currentPoint.x, currentPoint.y + 1, currentPoint.z)) && boolDirs[2]) {
					nextpoint = new Vector3(currentPoint.x, currentPoint.y + 1, currentPoint.z);
					direction = new Vector3(0, 1, 0);
				} else if (nextPossiblePoint.Contains(new Vector3(currentPoint.x + 1, currentPoint.y, currentPoint.z)) && boolDirs[3]) {
					nextpoint = new Vector3(currentPoint.x + 1, currentPoint.y, currentPoint.z);
					direction = new Vector3(1, 0, 0);
				} else if (nextPossiblePoint.Contains(new Vector3(currentPoint.x, currentPoint.y - 1, currentPoint.z)) && boolDirs[0]) {
					nextpoint = new Vector3(currentPoint.x, currentPoint.y - 1, currentPoint.z);
					direction = new Vector3(0, -1, 0);
				}
			}
			if (curDir == new Vector3(-1, 0, 0)) {
				if (nextPossiblePoint.Contains(new Vector3(currentPoint.x, currentPoint.y - 1, currentPoint.z)) && boolDirs[0]) {
					nextpoint = new Vector3(currentPoint.x, currentPoint.y - 1, currentPoint.z);
					direction = new Vector3(0, -1, 0);
				} else if (nextPossiblePoint.Contains(new Vector3(currentPoint.x - 1, currentPoint.y, currentPoint.z)) && boolDirs[1]) {
					nextpoint = new Vector3(currentPoint.x - 1, currentPoint.y, currentPoint.z);
					direction = new Vector3(-1, 0, 0);
				} else if (nextPossiblePoint.Contains(new Vector3(currentPoint.x, currentPoint.y + 1, currentPoint.z)) && boolDirs[2]) {
					nextpoint = new Vector3(currentPoint.x, currentPoint.y + 1, currentPoint.z);
					direction = new Vector3(0, 1, 0);
				}
			}

		}

		// A zero nextpoint means no candidate was found; this return and the 50-call cap both
		// leave the path without its closing step back to the start.
		if (_security > 50 || nextpoint == Vector3.zero) {
			return;
		}
		// The visited corner then leaves the candidate set along with its copy across the wrap
		// seam: with minMaxX of (0, 10), stepping onto x 9.5 removes both 9.5 and -0.5, while
		// stepping past the border to x 10.5 removes only the copy at 0.5.
		AlignedPath.Add(nextpoint);
		//Remove Outside
		if (nextpoint.x >= Singleton<GridManager>.Instance.minMaxX.y + 0.5f) {
			if (PathToAlignLeft.Contains(new Vector3(nextpoint.x - Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z))) {
				PathToAlignLeft.Remove(new Vector3(nextpoint.x - Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z));
			}
		} else if (nextpoint.x == Singleton<GridManager>.Instance.minMaxX.x - 0.5f) {
			if (PathToAlignLeft.Contains(new Vector3(nextpoint.x + Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z))) {
				PathToAlignLeft.Remove(new Vector3(nextpoint.x + Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z));
			}
			if (PathToAlignLeft.Contains(nextpoint)) {
				PathToAlignLeft.Remove(nextpoint);
			}
		} else if (nextpoint.x == Singleton<GridManager>.Instance.minMaxX.y - 0.5f) {
			if (PathToAlignLeft.Contains(new Vector3(nextpoint.x - Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z))) {
				PathToAlignLeft.Remove(new Vector3(nextpoint.x - Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z));
			}
			if (PathToAlignLeft.Contains(nextpoint)) {
				PathToAlignLeft.Remove(nextpoint);
			}
		} else if (nextpoint.y == Singleton<GridManager>.Instance.minMaxY.x - 0.5f) {
			if (PathToAlignLeft.Contains(new Vector3(nextpoint.x, nextpoint.y + Singleton<GridManager>.Instance.minMaxY.y, nextpoint.z))) {
				PathToAlignLeft.Remove(new Vector3(nextpoint.x, nextpoint.y + Singleton<GridManager>.Instance.minMaxY.y, nextpoint.z));
			}
			if (PathToAlignLeft.Contains(nextpoint)) {
				PathToAlignLeft.Remove(nextpoint);
			}
		} else if (nextpoint.y == Singleton<GridManager>.Instance.minMaxY.y - 0.5f) {
			if (PathToAlignLeft.Contains(new Vector3(nextpoint.x, nextpoint.y - Singleton<GridManager>.Instance.minMaxY.y, nextpoint.z))) {
				PathToAlignLeft.Remove(new Vector3(nextpoint.x, nextpoint.y - Singleton<GridManager>.Instance.minMaxY.y, nextpoint.z));
			}
			if (PathToAlignLeft.Contains(nextpoint)) {
				PathToAlignLeft.Remove(nextpoint);
			}

		} else if (nextpoint.x < Singleton<GridManager>.Instance.minMaxX.x - 0.5f) {
			PathToAlignLeft.Remove(new Vector3(nextpoint.x + Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z));
			if (PathToAlignLeft.Contains(new Vector3(nextpoint.x + Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z))) {
				PathToAlignLeft.Remove(new Vector3(nextpoint.x + Singleton<GridManager>.Instance.minMaxX.y, nextpoint.y, nextpoint.z));
			}
		} else if (nextpoint.y >= Singleton<GridManager>.Instance.minMaxY.y + 0.5f) {
			if (PathToAlignLeft.Contains(new Vector3(nextpoint.x, nextpoint.y - Singleton<GridManager>.Instance.minMaxY.y, nextpoint.z))) {
				PathToAlignLeft.Remove(new Vector3(nextpoint.x, nextpoint.y - Singleton<GridManager>.Instance.minMaxY.y, nextpoint.z));
			}
		} else if (nextpoint.y < Singleton<GridManager>.Instance.minMaxY.x - 0.5f) {
			if (PathToAlignLeft.Contains(new Vector3(nextpoint.x, nextpoint.y + Singleton<GridManager>.Instance.minMaxY.y, nextpoint.z))) {
				PathToAlignLeft.Remove(new Vector3(nextpoint.x, nextpoint.y + Singleton<GridManager>.Instance.minMaxY.y, nextpoint.z));
			}
		} else if (PathToAlignLeft.Contains(nextpoint)) {
			PathToAlignLeft.Remove(nextpoint);
		}


		// Once every candidate has been visited, the loop closes by returning to the first start
		// corner.
		if (PathToAlignLeft.Count > 0) {
			CheckNextPointInPath(nextpoint, PathToAlignLeft, direction);
		} else {
			AlignedPath.Add(AlignedPath[0]);
		}
	}

	public void ExplodeTimer() {

	}
}
