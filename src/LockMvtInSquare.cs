/*
 * Each frame, whenever x or y leaves the box set by lockX and lockY, snaps the object to the box
 * centre and keeps z.
 */
using UnityEngine;

public class LockMvtInSquare : MonoBehaviour
{
    internal Vector2 lockX;
    internal Vector2 lockY;

    void Update()
    {
        if (transform.position.x < lockX.x || transform.position.x > lockX.y || transform.position.y < lockY.x || transform.position.y > lockY.y)
        {
            transform.position = new Vector3((lockX.x + lockX.y) / 2, (lockY.x + lockY.y) / 2, transform.position.z);
        }
    }
}
