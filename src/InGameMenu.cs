/*
 * Runs a pause menu: enabling slows time almost to a stop and disabling restores normal speed.
 * Each frame it reads the stick through a radial dead zone and steps the highlight through a
 * delayed coroutine latched by isWait. On Confirm it acts on the highlighted item's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

public class InGameMenu : MonoBehaviour
{
    public float menuDeadZone = 0.25f;

    public GameObject[] menuItems;

    Vector2 stickInput;

    GameObject selectedItem;
    int selectedIndex = 0;
    bool isWait = false;
    float startTimeScale;
    private Player _playerObject;

    void Awake()
    {
        _playerObject = ReInput.players.GetSystemPlayer();
        var controllers = ReInput.controllers.GetControllers(ControllerType.Joystick);

        foreach (var controller in controllers)
        {
            _playerObject.controllers.AddController(controller, false);
        }

    }

    void OnEnable()
    {
        Time.timeScale = 0.0001f;
    }

    void OnDisable()
    {
        Time.timeScale = 1f;
        // Deactivating stops a pending ChangeSelection, so its latch is cleared here.
        isWait = false;
    }

	void Start ()
    {
        selectedItem = menuItems[selectedIndex];

        for (int i = 0; i < menuItems.Length; i++)
        {
            menuItems[i].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
            // Every item starts at half alpha and scale 25. Only the first is brightened here; the
            // larger 27 scale appears only after a selection change.
            menuItems[i].transform.localScale = new Vector3(25, 25, 25);
        }
        selectedItem.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        startTimeScale = Time.timeScale;
    }

	void Update ()
    {
        GetStickDeadZone();
        SelectItem();
        DoAction();
	}

    void SelectItem()
    {
        // Stick down steps the index back and stick up steps it forward; either is ignored while a
        // change is pending.
        if (stickInput.y < 0)
        {
            if (isWait) return;
            StartCoroutine(ChangeSelection(-1));
            // The flag is set right after the coroutine starts and is cleared when that coroutine
            // finishes or the menu closes, so holding the stick repeats at most once per delay.
            isWait = true;
        }
        if (stickInput.y > 0)
        {
            if (isWait) return;
            StartCoroutine(ChangeSelection(1));
            isWait = true;
        }
    }

    void DoAction()
    {
        if (_playerObject.GetButtonDown("Confirm"))
        {
            // The action depends on the selected object's name; any other name does nothing.
            if (selectedItem.name == "Resume")
            {
                Time.timeScale = 1;
                gameObject.SetActive(false);
            }
            else if (selectedItem.name == "Exit")
            {
                Time.timeScale = 1;
                Application.LoadLevel(0);
            }
        }   
    }

    IEnumerator ChangeSelection(int change)
    {
        // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the delay near half
        // a real second. At 0.0001, the 0.00005 scaled seconds take about 0.5 real seconds.
        yield return new WaitForSeconds(.5f * Time.timeScale);
        selectedIndex += change;
        // Wraps at both ends: with three items, -1 becomes 2 and 3 becomes 0.
        if (selectedIndex < 0)
        {
            selectedIndex = menuItems.Length - 1;
        }
        if (selectedIndex > menuItems.Length - 1)
        {
            selectedIndex = 0;
        }
        selectedItem = menuItems[selectedIndex];
        for (int i = 0; i < menuItems.Length; i++)
        {
            menuItems[i].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
            menuItems[i].transform.localScale = new Vector3(25, 25, 25);
        }
        selectedItem.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        selectedItem.transform.localScale = new Vector3(27, 27, 27);
        isWait = false;
    }

    void GetStickDeadZone()
    {
        // Because it is reset here, any other value in menuDeadZone lasts only until the next
        // frame.
        menuDeadZone = 0.25f;
        stickInput = new Vector2(_playerObject.GetAxisRaw("MoveHorizontal"), _playerObject.GetAxisRaw("MoveVertical"));
        if (stickInput.magnitude < menuDeadZone)
        {
            stickInput = Vector2.zero;
        }
        else
        {
            // Rescales the magnitude so the range 0.25 to 1 maps to 0 to 1 and keeps the
            // direction. A raw magnitude of 0.625 becomes (0.625 - 0.25) / 0.75 = 0.5.
            stickInput = stickInput.normalized * ((stickInput.magnitude - menuDeadZone) / (1 - menuDeadZone));
        }
    }
}
