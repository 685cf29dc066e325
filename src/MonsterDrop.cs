using UnityEngine;

/// <summary>
/// Hands the monster back to its spawner's pool once it falls 3 units below the bottom of the
/// screen.
/// </summary>
public class MonsterDrop : MonoBehaviour {
	internal MenuSpawnMonster spawner;
	Vector3 screenLimit;

	// Use this for initialization
	void Start () {
		// Viewport (0,0) is the bottom-left corner.
		screenLimit = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)); //0,0 because orthographic camera
		screenLimit = new Vector3 (screenLimit.x, screenLimit.y - 3f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.position.y <= screenLimit.y){
			spawner.monsterPool.Add(gameObject);
			gameObject.SetActive(false);
		}

	}
}
