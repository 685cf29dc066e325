using UnityEngine;

/// <summary>
/// A character's colours and pictures, read on its prefab or instance to colour the HUD, the
/// combos and the round and game end screens.
/// </summary>
public class PlayerColor : MonoBehaviour {

	public Color baseColor;
	public Color satColor;

	public Sprite icon;
	public Sprite winIcon;
	public Sprite loseImage;
	public Sprite winImage;
}
