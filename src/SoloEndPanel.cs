/*
 * Awake starts SpawnElements, which after 0.15 seconds shows and punches the team total, then
 * after 1.2 more seconds moves the star onto the slot of the player with the most blocks added to
 * combos, plays the score sound and enables every Rewired control map. Start waits until
 * ShowPlayersIcons has finished assigning its slots and then overwrites each used slot with the
 * per-index win icon and base color from PlayerColorsManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class SoloEndPanel : MonoBehaviour
{

    public TextMesh teamScore;

    public GameObject m_Star;

    // reference to the icons
    public ShowPlayersIcons m_ShowPlayerIcons;

    private System.Collections.Generic.IList<Player> allPlayers;

    // Use this for initialization
    private void Awake()
    {
        StartCoroutine("SpawnElements");
    }

    private void Start()
    {
        StartCoroutine(WaitForInit());
    }

    private IEnumerator WaitForInit()
    {
        // Polls each frame because ShowPlayersIcons sets iconsSorted in its own Start, and writing
        // earlier would let its assignments overwrite these.
        while (m_ShowPlayerIcons.iconsSorted == false)
        {
            yield return null;
        }

        ResortAllIcons();
    }

    private void ResortAllIcons()
    {
        for (int i = 0; i < Singleton<PlayerManager>.Instance.playerString.Count; i++)
        {
            m_ShowPlayerIcons.playerSlots[i].characterIcon.sprite = Singleton<PlayerColorsManager>.Instance.playerIconsWin[i];
            m_ShowPlayerIcons.playerSlots[i].playerText.color = Singleton<PlayerColorsManager>.Instance.playerColors[i].playerColorBase;
        }
    }

    IEnumerator SpawnElements()
    {
        yield return new WaitForSeconds(0.15f);
        teamScore.text = Singleton<ScoreManager>.Instance.ScoreTotalPlayers.ToString();
        iTween.PunchScale(teamScore.gameObject, new Vector3(2f, 2f, 2f), 1f);
        yield return new WaitForSeconds(1.2f);
        

        // move the star to the biggest score add
        m_Star.transform.position = m_ShowPlayerIcons.playerSlots[GetBiggestBlockAdder()].playerSlotParent.transform.position;
        Singleton<SoundManager>.Instance.StartSound(Singleton<SoundManager>.Instance.ScorePoints, false);
        Debug.Log("WINNING PLAYER " + Singleton<GameEndManager>.Instance.gamePlayer);
        iTween.PunchScale(m_Star.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.8f);
        EnableControls(true);

    }

    /// <summary>
    /// Check who earned the most score with their combos
    /// </summary>
    /// <returns>The player who made the bigster score</returns>
    private int GetBiggestBlockAdder()
    {
        int winner = 0;

        // use the same index
        for (int i = 0; i < Singleton<PlayerManager>.Instance.playerString.Count; i++)
        {
            // Strict comparison keeps the lowest index on ties: BlockAddedToCombo of 5, 8 and 8
            // gives 1; with no players it returns 0.
            if(Singleton<PlayerStats>.Instance.playersStats[i].BlockAddedToCombo > Singleton<PlayerStats>.Instance.playersStats[winner].BlockAddedToCombo)
            {
                winner = i;
            }
        }

        return winner;
    }

    /// <summary>
    /// Activate or Deactivate ControlSchemes vis Rewired
    /// </summary>
    /// <param name="isEnabled">IsEnabled</param>
    private void EnableControls(bool isEnabled)
    {
        allPlayers = ReInput.players.AllPlayers;
        // Enables or disables every control map of each Rewired player at once.
        foreach (Player p in allPlayers)
        {
            if (isEnabled)
                p.controllers.maps.SetAllMapsEnabled(true);
            else
                p.controllers.maps.SetAllMapsEnabled(false);
        }

    }


}
