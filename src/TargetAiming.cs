using UnityEngine;

/// <summary>
/// The player's aim marker: shows the held block's sprite and is put on the cell where a thrown
/// block will land.
/// </summary>
public class TargetAiming : MonoBehaviour {

	public Transform TargetNear;

	public Color startColor;
	public Vector3 startScale;

	public CubeState objectThrown;

	// The marker's resting look, which Shoot puts back after a slow-motion aim.
	void Start () {
		startColor = TargetNear.GetComponent<SpriteRenderer>().color;
		startScale = TargetNear.localScale;
	}

	public void SetTargetSprite (Sprite sprite) {
		TargetNear.GetComponent<SpriteRenderer>().sprite = sprite;
	}

	/// <summary>
	/// Walks the grid from the thrower's cell as MoveThrow flies: wrapping at the edges, the block
	/// stops one cell back from the first occupied cell. A line with no block in one lap leaves
	/// the marker on the thrower's cell.
	/// </summary>
	public void DrawTarget (Vector3 from, Vector3 direction) {

		GridManager grid = Singleton<GridManager>.Instance;

		Vector3 start = grid.SeeIfPointToCheckIsOutOfGrid(new Vector3(Mathf.RoundToInt(from.x), Mathf.RoundToInt(from.y), 0));
		Vector3 cell = start;
		Vector3 landing = start;

		for (int i = 0; i < grid.gridPoints.Count; i++) {

			if (grid.gridPoints[cell].CubeItContains != null) {
				landing = grid.SeeIfPointToCheckIsOutOfGrid(cell - direction);
				break;
			}

			cell = grid.SeeIfPointToCheckIsOutOfGrid(cell + direction);
		}

		TargetNear.position = new Vector3(landing.x, landing.y, TargetNear.position.z);
	}
}
