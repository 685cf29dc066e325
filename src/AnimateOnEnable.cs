/*
 * Replays a scale tween on each enable: a punch of punchSize when punch is set, otherwise a 0.2
 * second grow from zero after delay. Disabling stops the object's tweens and, when startScale is
 * nonzero, applies it as a uniform scale.
 */
using UnityEngine;

public class AnimateOnEnable : MonoBehaviour
{
    public bool punch;
    public float delay;

    public float punchSize = 1.2f;
    public float punchDuration = 0.5f;
    public float startScale;

    Vector3 initialScale;

    void Awake()
    {
        initialScale = transform.localScale;
    }

    void OnEnable()
    {
        // Restoring the Awake scale first keeps a tween cut short by a disable from becoming the
        // new base size.
        transform.localScale = initialScale;

        Vector3 tinyVect = Vector3.zero;
        Vector3 standardVect = Vector3.one;

        if (punch)
        {
            iTween.PunchScale(gameObject, new Vector3(punchSize, punchSize, punchSize), punchDuration);
        }
        else
        {
            iTween.ScaleFrom(gameObject, iTween.Hash("scale", tinyVect, "time", 0.2f, "delay", delay));
        }
    }

    void OnDisable()
    {
        iTween.Stop(gameObject);
        if (startScale != 0)
        {
            transform.localScale = new Vector3(startScale, startScale, startScale);
        }
    }

}
