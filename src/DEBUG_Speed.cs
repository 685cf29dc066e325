/*
 * Logs the Rigidbody's horizontal velocity and an error naming this object each frame.
 */
using UnityEngine;

public class DEBUG_Speed : MonoBehaviour
{
    void Update()
    {
        Debug.Log(gameObject.GetComponent<Rigidbody>().velocity.x);
        Debug.LogError("REMOVE THIS SCRIPT! Object: " + this.gameObject.name);
    }
}
