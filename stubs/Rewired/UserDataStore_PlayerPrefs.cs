// Stand-in for the Rewired input plugin: the store that keeps the players' bindings in PlayerPrefs.
using System.Linq;
using UnityEngine;

namespace Rewired.Data
{
    public class UserDataStore_PlayerPrefs : MonoBehaviour
    {
        // One string per player: the names of the actions it knows, sorted, comma-separated.
        public void Save()
        {
            foreach (Player player in ReInput.players.AllPlayers)
            {
                PlayerPrefs.SetString("Rewired." + player.name, string.Join(",", player.values.Keys.OrderBy(k => k, System.StringComparer.Ordinal)));
            }
            PlayerPrefs.Save();
        }
    }
}
