using UnityEngine;

/// <summary>
/// Per-world lookup tables, indexed by world number, for names and colours.
/// </summary>
[System.Serializable]
public class LevelColorsName : MonoBehaviour
{
    [SerializeField]
    public string[] levelNames;

    [SerializeField]
    public Color[] LevelColor;

    [SerializeField]
    public Color[] LevelColorBack;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
