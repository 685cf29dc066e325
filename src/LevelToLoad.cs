/*
 * Sets up one level tile. Start marks it unlocked or locked from the save table and shows the lock
 * sprite when it is locked. Each enable resets its scale and makes its material fully opaque.
 * LevelSelection2 reads unlocked and levelToLoadName on Confirm.
 */
using UnityEngine;

public class LevelToLoad : MonoBehaviour
{
    public string levelToLoadName;
    public bool unlocked = true;

    public int worldNb;
    public int levelNb;

    public Sprite lockSymbol;

    private Sprite _sprite;
    private Sprite _levelSprite;

    [HideInInspector]
    internal Vector3 prevPos;

    void OnEnable()
    {
        transform.localScale = new Vector3(0.4659752f, 0.4659752f, 0.4659752f);
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        spriteRenderer.material.color = new Color(spriteRenderer.material.color.r, spriteRenderer.material.color.g, spriteRenderer.material.color.b, 1.0f);
    }

    void Start()
    {
        UnlockLevel();
        prevPos = transform.position;
    }

    void UnlockLevel()
    {
        _sprite = GetComponent<SpriteRenderer>().sprite;
        // The original sprite is kept before the lock sprite can replace it.
        _levelSprite = _sprite;

        // Only a value of exactly 1 at [worldNb, levelNb] counts as unlocked.
        if (PlayerData.unlockedLevelsValue[worldNb, levelNb] == 1)
        {
            unlocked = true;
        }
        else
        {
            unlocked = false;
            GetComponent<SpriteRenderer>().sprite = lockSymbol;
        }
    }

    void SetRandomColor()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        Color newColor = new Color(UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f), UnityEngine.Random.Range(0.0f, 1.0f), 1.0f);
        spriteRenderer.color = newColor;
    }
}
