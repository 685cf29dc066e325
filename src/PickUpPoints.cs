/*
 * A coin pick-up. Once it settles, it checks a sphere every 0.1 s for a player on layer 9. On a
 * hit it credits that player's score, spawns floating "+N" text that flies to the HUD, and
 * despawns. If nobody has collected it after a random 3.9 to 5.5 s, it flashes for 2 s and
 * destroys itself. The isPickedUp flag, set in Despawn, stops the settling, polling and flashing
 * coroutines from acting after collection.
 */
using UnityEngine;
using System.Collections;

public class PickUpPoints : MonoBehaviour
{

    public int pointValue;
    public ParticleSystem particlesCollect;
    public ParticleSystem particlesContinue;
    public GameObject Visual;
    public SpriteRenderer spriteRenderer;
    private bool isPickedUp;
    /// <summary>
    /// Set once the coin has settled, and cleared again on despawn.
    /// </summary>
    internal bool canHoming;
    private Vector3 direction = Vector3.right;
    public float pickUpRadius = 0.8f;
    private float randomTime;

    // Use this for initialization
    void Start()
    {
        // Time before flashing starts, chosen once per coin.
        randomTime = Random.Range(3.9f, 5.5f);
        StartCoroutine(StopFall());
        StartCoroutine(Dissapear());
    }

    private IEnumerator Dissapear()
    {
        yield return new WaitForSeconds(randomTime);
        if (isPickedUp)
        {
            yield break;
        }
        // 20 flashes at 0.1 s give 2 s of flashing. Visual toggles on each step, starting hidden,
        // while the sprite's alpha falls from 1 at i = 0 to 0.05 at i = 19.
        int numberOfFlash = 20;
        bool turnOn = true;
        for (int i = 0; i < numberOfFlash; i++)
        {
            turnOn = !turnOn;
            Visual.SetActive(turnOn);
            Color CurrentColor = new Color(1, 1, 1, 1f - (float)i / numberOfFlash);
            spriteRenderer.color = CurrentColor;
            // A pick-up during the flash clears the sprite and ends the fade without destroying
            // the object, leaving that to Despawn.
            if (isPickedUp)
            {
                CurrentColor = new Color(1, 1, 1, 0);
                spriteRenderer.color = CurrentColor;
                
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        iTween.PunchScale(gameObject, new Vector3(0.8f, 0.8f, 0.8f), 1f);
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }

    private IEnumerator SeeIfPlayerCollect()
    {
        yield return new WaitForSeconds(0.1f);
        // A coin already collected, by a player or a thrown block, stops looking for players.
        if (isPickedUp)
        {
            yield break;
        }
        // Every overlapping collider on layer 9 is treated as a player and must carry a
        // CustomController.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, pickUpRadius);
        bool playerCheck = false;
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].gameObject.layer == 9)
            {
                CollectCoinPoints(hitColliders[i].gameObject.GetComponent<CustomController>().playerInt);
                Singleton<RumbleManager>.Instance.StartVibrate(hitColliders[i].gameObject.GetComponent<CustomController>()._playerObject,0.1f,0.1f,true);
                playerCheck = true;
            }
        }
        // Schedules itself again until a player is found, which gives a 0.1 s polling loop that
        // ends on collection.
        if (!playerCheck)
        {
            StartCoroutine(SeeIfPlayerCollect());
        }
    }

    /// <summary>
    /// playerInt is 1-based: ScoreManager.AddPoints and SpawnVisualPoints both subtract 1 to index
    /// their arrays.
    /// </summary>
    public void CollectCoinPoints(int playerInt)
    {
        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.Coins, true);
        Singleton<ScoreManager>.Instance.AddPoints(playerInt, pointValue);
        SpawnVisualPoints(playerInt);
        Despawn();
    }

    private IEnumerator StopFall()
    {
        // Collect polling starts 0.5 s after spawn and runs alongside the settling check below.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(SeeIfPlayerCollect());

		//check if you hit the floor, without another Coin under you
		bool canStop = false;
		float failSafe = 0;
		// The coin settles once a sphere of radius 0.5 at its position overlaps no colliders, or
		// in any case after about 3 s of summed frame time.
		while (!canStop && failSafe < 3) {
			failSafe += Time.deltaTime;
			Collider[] hitColliders = Physics.OverlapSphere (transform.position, 0.5f);
			if (hitColliders.Length < 1) {
				canStop = true;
			}
			yield return null;
		}
		if (isPickedUp) {
			yield break;
		}


        // The rigidbody is frozen in place and the collider turned on only for a coin that has not
        // yet been picked up.
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Collider>().enabled = true;
        canHoming = true;
    }

    private void Despawn()
    {
        // Hides the coin at once but destroys it 2 s later, so the collect particles and the punch
        // animation can play.
        isPickedUp = true;
        canHoming = false;
        particlesContinue.Stop();
        Visual.SetActive(false);
        GetComponent<Collider>().enabled = false;
        GetComponent<Renderer>().enabled = false;
        particlesCollect.Play();
        iTween.PunchScale(gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1f);
        Destroy(gameObject, 2f);
    }

    private void SpawnVisualPoints(int playerInt)
    {

        string points = "+ " + pointValue.ToString();
        // The colour and the HUD target both come from the player's 0-based slot.
        Color pointColor = Singleton<PlayerColorsManager>.Instance.playerColors[playerInt - 1].playerColorSat;
        Vector3 scorePosition = Singleton<HUDManager>.Instance.scoresText[playerInt - 1].transform.position;
        Vector3 pos = new Vector3(transform.position.x, transform.position.y, -2);
        GameObject go = Instantiate(Singleton<ComboManager>.Instance.PointsPrefab, pos, Quaternion.identity) as GameObject;
        go.GetComponent<TextMesh>().text = points;
        iTween.ColorTo(go, pointColor, 1f);
        float transitionTime = Random.Range(1.4f, 1.8f);
        // Flies the text to that player's HUD score over 1.4 to 1.8 s, then calls EndedMovement on
        // the text object.
        iTween.MoveTo(go, iTween.Hash("position", scorePosition, "time", transitionTime, "oncomplete",
            "EndedMovement", "oncompletetarget", go, "easetype", iTween.EaseType.easeInOutSine));

    }
}
