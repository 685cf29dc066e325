/*
 * Holds each player's colors and icon sprites in a singleton; HurtBounce reads playerColorBase at
 * index playerInt minus one.
 */
using System;
using UnityEngine;

public class PlayerColorsManager : Singleton<PlayerColorsManager> {

    [Serializable]
    public class playerColor
    {
        public int player;
        public Color playerColorBase;
        public Color playerColorSat;
    }
    public playerColor[] playerColors;
    public Sprite[] playerIcons, playerIconsWin;
}
