using UnityEngine;

/// <summary>
/// Floating points that destroy themselves once their movement ended
/// </summary>
public class PointsFloating : MonoBehaviour {

    internal TextMesh target;
    internal int playerWinning;

    /// <summary>
    /// Called when the float movement ends; removes the whole object.
    /// </summary>
    public void EndedMovement()
    {
        Destroy(gameObject);
    }
}
