/*
 * Holds tallies of steals, combos and scores in a singleton with four serializable slots.
 */
using UnityEngine;

[System.Serializable]
public class playerStat
{
	public int Steal;
	public int ComboCount;
	public int ComboClosed;
	public int ScoreTotal;
	public int BlockAddedToCombo;
}

public class PlayerStats : Singleton<PlayerStats> 
{
	public playerStat [] playersStats = new playerStat[4];
}
