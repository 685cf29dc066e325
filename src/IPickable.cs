using UnityEngine;

/// <summary>
/// A block tagged "Pickable" that a grab collects in place instead of taking into the inventory.
/// </summary>
public interface IPickable {

	void ActivatePickable();
}
