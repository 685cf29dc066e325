/*
 * Makes an object drift around its starting position with iTween: each tween's oncomplete calls
 * RestartTween, which picks either another random step or a slow return to the start.
 */
using UnityEngine;

public class RandomMovementPlanes : MonoBehaviour
{
    private Vector3 startPos;
    public float amplitude = .4f;
    public float maxOffset = 2f;
    
    void Start ()
    {
        startPos = transform.position;	
        
        MoveObjects ();
        
    }
    
    void MoveObjects ()
    {
        
        // Each offset is picked within plus or minus amplitude; offsets inside a third of it
        // become +amplitude/3, e.g. with amplitude 0.4, -0.05 becomes 0.133.
        float x = Random.Range (-amplitude, amplitude);
        float y = Random.Range (-amplitude, amplitude);
        float time = Random.Range (10f, 25f);
        
        if ((x > -amplitude / 3) && (x < amplitude / 3)) {
            x = amplitude / 3;
        }
        
        if ((y > -amplitude / 3) && (y < amplitude / 3)) {
            y = amplitude / 3;
        }
        
        iTween.MoveBy (gameObject, iTween.Hash ("amount", new Vector3 (x, y, 0), "time", time, "easetype", "easeInOutSine", "oncomplete", "RestartTween"));
    }
    
    /// <summary>
    /// Takes a fixed 20 s to return, then continues the cycle.
    /// </summary>
    void MoveObjectToStart ()
    {
        iTween.MoveTo (gameObject, iTween.Hash ("position", startPos, "time", 20f, "easetype", "easeInOutSine", "oncomplete", "RestartTween"));
    }
    
    void RestartTween ()
    {
        
        // Goes back to the start once x or y has drifted more than maxOffset from it.
        if ((Mathf.Abs (transform.position.x - startPos.x) > maxOffset)) {
            MoveObjectToStart ();
            
        } else if ((Mathf.Abs (transform.position.y - startPos.y) > maxOffset)) {
            MoveObjectToStart ();
        } else {
            MoveObjects ();
            
        }
    
    }
    
}
