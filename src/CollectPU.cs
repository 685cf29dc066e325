/*
 * Keeps at most one power-up object parented here: SetPU destroys any held one before attaching,
 * centring and showing the new one, and GetPU hands it over and clears the slot.
 */
using UnityEngine;
using System;

/// <summary>
/// Holds the collected power-up
/// </summary>
public class CollectPU : MonoBehaviour {

    public GameObject CollectedPU;

    public void SetPU(GameObject PU)
    {
        if (CollectedPU != null)
        {
            UnityEngine.Object.Destroy(CollectedPU);
        }
        PU.transform.parent = this.transform;
        PU.transform.localPosition = Vector3.zero;
        PU.SetActive(true);

        CollectedPU = PU;
    }

    public GameObject GetPU()
    {
        GameObject PU = CollectedPU;
        CollectedPU = null;
        return PU;
    }
}
