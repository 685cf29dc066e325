using Rewired;
using UnityEngine;

/// <summary>
/// Flag component that is only reset to false at start here.
/// </summary>
public class GotBullet : MonoBehaviour {

    public bool gotBullet;

    // Use this for initialization
    void Start ()
    {
        gotBullet = false;
    }
}
