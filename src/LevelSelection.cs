/*
 * Lets the system player pick a level among the child mesh renderers by tinting the chosen one
 * selectedColor. The horizontal stick steps one place and the vertical stick steps five, both
 * wrapping, and each axis latches until it returns to zero. Confirm loads a scene only for the
 * first three indices.
 */
using UnityEngine;
using Rewired;
public class LevelSelection : MonoBehaviour
{

    private MeshRenderer[] levels;
    private int currentLevel = 0;
    private Player _playerObject;

    public Color normalColor;
    public Color selectedColor;

    private bool buttonH = false;
    private bool buttonV = false;

    void Awake()
    {
        // Every joystick is added to the system player; passing false leaves it assigned to other
        // players too.
        _playerObject = ReInput.players.GetSystemPlayer();
        var controllers = ReInput.controllers.GetControllers(ControllerType.Joystick);

        foreach (var controller in controllers)
        {
            _playerObject.controllers.AddController(controller, false);
        }

    }

    void Start()
    {
        // The order of the renderers in the hierarchy sets each level's index.
        levels = gameObject.GetComponentsInChildren<MeshRenderer>();

        foreach(MeshRenderer child in levels)
        {
            child.material.color = normalColor;
        }

        SelectNew(0);
    }

    void Update()
    {
        CheckSelected();
        LevelSelect();
    }

    void CheckSelected()
    {
        // The latch makes one step per push instead of one per frame.
        if (_playerObject.GetAxisRaw("MoveHorizontal") < -0.8f && !buttonH)
        {
            if (currentLevel == 0)
                currentLevel = levels.Length - 1;
            else
                currentLevel--;

            SelectNew(currentLevel);
            buttonH = true;
        }

        if (_playerObject.GetAxisRaw("MoveHorizontal") > 0.8f && !buttonH)
        {
            if (currentLevel >= levels.Length - 1)
                currentLevel = 0;
            else
                currentLevel++;

            SelectNew(currentLevel);
            buttonH = true;
        }

        if (_playerObject.GetAxisRaw("MoveVertical") > 0.4f && !buttonV)
        {
            // Treats the levels as two rows of five. With ten levels, index 7 goes to 7 + 5 - 10 =
            // 2 and index 3 goes to 8.
            if (currentLevel > 4)
                currentLevel = (currentLevel + 5 - levels.Length);
            else
                currentLevel = currentLevel + 5;

            SelectNew(currentLevel);
            buttonV = true;
        }

        if (_playerObject.GetAxisRaw("MoveVertical") < -0.4f && !buttonV)
        {
            // This reverses the upward move. With ten levels, index 3 goes to 10 + (3 - 5) = 8 and
            // index 8 goes to 3.
            if(currentLevel < 5)
                currentLevel = levels.Length + (currentLevel - 5);
            else
                currentLevel = currentLevel - 5;

            SelectNew(currentLevel);
            buttonV = true;
        }

        // The latches clear only on an exact zero reading, so the stick must come back to rest
        // before the next step.
        if (_playerObject.GetAxisRaw("MoveHorizontal") == 0)
            buttonH = false;

        if (_playerObject.GetAxisRaw("MoveVertical") == 0)
            buttonV = false;
    }

    void LevelSelect()
    {
        if (_playerObject.GetButtonDown("Confirm"))
        {
            switch(currentLevel)
            {
                case 0:
                    // The loader coroutine is started by method name with the scene name as its
                    // argument; indices 3 to 9 have no action.
                    Singleton<LoadingScreen>.Instance.StartCoroutine("LoadLevelScreen", "Niveau_06_foret");
                    break;
                case 1:
                    Singleton<LoadingScreen>.Instance.StartCoroutine("LoadLevelScreen", "Niveau_06_glace");
                    break;
                case 2:
                    Singleton<LoadingScreen>.Instance.StartCoroutine("LoadLevelScreen", "Niveau_06_desert");
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:
                    break;
                case 6:
                    break;
                case 7:
                    break;
                case 8:
                    break;
                case 9:
                    break;
            }
        }   
    }

    void SelectNew(int selected)
    {
        // Every tint is reset before one is highlighted, so exactly one level shows selectedColor
        // after each call.
        foreach (MeshRenderer child in levels)
        {
            child.material.color = normalColor;
        }

        levels[selected].material.color = selectedColor;
    }
}
