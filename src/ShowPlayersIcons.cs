using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show the player icons and color
/// Attach on a parent object with 4 logo players as children.
/// </summary>
public class ShowPlayersIcons : MonoBehaviour
{

    [System.Serializable]
    public struct PlayerSlot
    {
        public GameObject playerSlotParent;
        public TextMesh playerText;
        public SpriteRenderer characterIcon;
    }

    //We can't have references in prefab to objects in scenes, so we use dynamic instancing here
    public Sprite[] allIcons;
    public Color[] allColors;

    public PlayerSlot[] playerSlots;

    /// <summary>
    /// Four slots is the layout's maximum and the fallback when no players were selected.
    /// </summary>
    private int playerCount = 4;

    //For centering the slats on screen
    public float startingPos4 = -2.1f;
    public float startingPos3 = -1.4f;
    public float startingPos2 = -.7f;
    public float startingPos1;
    public float spacing = 1.4f;

    internal bool iconsSorted;

    private void Start()
    {
        // get the number of selected players from the character selection
        playerCount = Singleton<PlayerManager>.Instance.playerString.Count;

        if (playerCount == 0)
            playerCount = 4;

        // disable icon parents for unselected players
        KeepOnlyActivePlayers();

        // move icons 
        CenterSlots();

        // set the correct icon and color for each player
        AssignCharacterIconsAndColors();
    }

    private void KeepOnlyActivePlayers()
    {        
        // Hides the slots from playerCount up to 4; playerSlots needs at least four entries.
        for (int i = playerCount; i < 4; i++)
        {
            playerSlots[i].playerSlotParent.SetActive(false);
        }
    }

    private void CenterSlots()
    {
        //Default with all players offset
        float startPosOnAxis = -2.1f;

        if (playerCount == 4)
            startPosOnAxis = startingPos4;

        if (playerCount == 3)
            startPosOnAxis = startingPos3;

        if (playerCount == 2)
            startPosOnAxis = startingPos2;

        // startingPos1 has no initializer, so it is 0 unless set in the inspector.
        if (playerCount == 1)
            startPosOnAxis = startingPos1;

        for (int i = 0; i < playerCount; i++)
        {
            // Slots step right by spacing from the start offset, e.g. 3 players: -1.4, 0, 1.4.
            Vector3 newPos = new Vector3(startPosOnAxis + spacing * i, 0, 0);
            playerSlots[i].playerSlotParent.transform.localPosition = newPos;
        }
        
    }

    private void AssignCharacterIconsAndColors()
    {
        for (int i = 0; i < playerCount; i++)
        {
            // icons
            int pickedCharInt = PlayerDataLocal.charactersPick[int.Parse(CharacterSelection.selectedPlayers[i]) - 1];

            playerSlots[i].characterIcon.sprite = allIcons[pickedCharInt];

            // colors
            playerSlots[i].playerText.color = allColors[pickedCharInt];
        }

        //For once.
        iconsSorted = true;
    }
}
