using UnityEngine;

/// <summary>
/// Shifts an eye up to MaxDistance from its resting spot toward the player.
/// </summary>
public class MonsterEyeFollower : MonoBehaviour {

	public Transform PlayerToFollow;
	public Transform ObjectFollowing;
	public float MaxDistance;

	Vector3 startPos;
	Vector3 startPosWorld;

	float followSpeed;

	// Use this for initialization
	void Start ()
	{
		startPos = ObjectFollowing.transform.localPosition;
		// Direction is measured from the resting world position, so the eye's own offset does not
		// change its aim.
		startPosWorld = ObjectFollowing.transform.position;

		followSpeed = Random.Range(1.1f, 3f);

	}
	
	// Update is called once per frame
	void Update () {

		// Taken again each frame, so the eye still aims right once its monster has moved.
		startPosWorld = ObjectFollowing.transform.parent.TransformPoint(startPos);
		Vector3 direction = PlayerToFollow.transform.position - startPosWorld;

		direction = direction.normalized;

		Vector3 targetPos = startPos + (direction * MaxDistance);
		targetPos = new Vector3(targetPos.x, targetPos.y, startPos.z); //keep z depending on eye

		// Eases toward the target at a random per-eye rate, so eyes do not move in sync.
		ObjectFollowing.transform.localPosition = Vector3.Lerp(ObjectFollowing.transform.localPosition, targetPos, Time.deltaTime * followSpeed);

		
	}
}
