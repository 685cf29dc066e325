/*
 * Base behaviour for a special cube's effect: activation plays the hit particles, disables and
 * ungrids the cube and lowers the special-cube count, then runs the overridable specific step.
 * Setting cancelled blocks later activation or despawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CubeEffect : MonoBehaviour
{
    public bool cancelled;
    public ParticleSystem FXhit;
    public virtual void ActivateEffect(HashSet<ComboMain> Combos)
    {
        if (cancelled)
            return;
        ExplodeOnHit();
        // An empty combo set still explodes the cube; only the specific effect is skipped.
        if (Combos.Count < 1)
            return;
        ActivateEffectSpecific(Combos);
    }
    public virtual void ActivateEffectSpecific(HashSet<ComboMain> Combos)
    {
    }

    public virtual void DestroyEffect()
    {
        cancelled = true;
        Destroy(gameObject, 2.00f);
    }

    public virtual void ExplodeOnHit()
    {
        FXhit.Play();
        GetComponent<Collider>().enabled = false;
        var cs = GetComponent<CubeState>();
        cs.CubeVisual.SetActive(false);
        Singleton<GridManager>.Instance.RemoveCubeOffGrid(cs);
        Singleton<EffectCubeSpawnerManager>.Instance.currentNumOfSpecial--;
    }

    public void DespawnEffectFX()
    {
        // A repeat call returns here, so the particles and destruction run only once.
        if (cancelled)
            return;
        cancelled = true;
        FXhit.Play();
        DestroyEffect();
    }
}
