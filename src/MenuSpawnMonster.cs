using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drops a monster from above the camera's view every timeBetweenSpawn seconds. MonsterDrop hands
/// fallen monsters back to monsterPool, where they wait to be dropped again; when none waits, one
/// of the monsters the pool held at start is copied.
/// </summary>
public class MenuSpawnMonster : MonoBehaviour {

	public float timeBetweenSpawn = 1f;
	public List<GameObject> monsterPool = new List<GameObject>();

	List<GameObject> monsterModels;
	float timer;

	void Start () {
		monsterModels = new List<GameObject>(monsterPool);
		monsterPool.Clear();
	}

	void Update () {
		timer += Time.deltaTime;
		if (timer < timeBetweenSpawn)
			return;

		timer = 0f;
		SpawnMonster();
	}

	void SpawnMonster () {

		GameObject monster;
		if (monsterPool.Count > 0) {
			monster = monsterPool[0];
			monsterPool.RemoveAt(0);
		}
		else {
			monster = Instantiate(monsterModels[Random.Range(0, monsterModels.Count)]) as GameObject;
		}

		// Random x within the view, 3 units above its top, as MonsterDrop takes it back 3 units
		// below its bottom.
		Vector3 bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
		Vector3 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
		monster.transform.position = new Vector3(Random.Range(bottomLeft.x, topRight.x), topRight.y + 3f, transform.position.z);

		Rigidbody body = monster.GetComponent<Rigidbody>();
		if (body != null)
			body.velocity = Vector3.zero;

		monster.GetComponent<MonsterDrop>().spawner = this;
		monster.SetActive(true);
	}
}
