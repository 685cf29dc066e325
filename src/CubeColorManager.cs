/*
 * Maps a tag to a color through the inspector-filled ColorOfCubes list; GetColor returns the first
 * entry whose tag matches, or white when none does.
 */
using UnityEngine;

public class CubeColorManager : Singleton<CubeColorManager>
{
    public CubeColors[] ColorOfCubes;

    public Color GetColor(string tagToFind)
    {
        Color color = Color.white;
        for (int i = 0; i < ColorOfCubes.Length; i++)
        {
            if (ColorOfCubes[i].tag == tagToFind)
            {
                color = ColorOfCubes[i].color;
                break;
            }
        }
        return color;
    }
}

[System.Serializable]
public class CubeColors
{
    public string tag;
    public Color color;
}
