/*
 * Toggles between two box objects on each SelectState call.
 */
using UnityEngine;

public class Checkbox : MonoBehaviour
{
    public GameObject checkedBox;
    public GameObject emptyBox;

    public bool isChecked = true;

    public void SelectState()
    {
        checkedBox.SetActive(false);
        emptyBox.SetActive(false);

        // isChecked is flipped after its box is shown, so it names the box that the next call will
        // show.
        if (isChecked)
        {
            checkedBox.SetActive(true);
            isChecked = !isChecked;
        }
        else
        {
            emptyBox.SetActive(true);
            isChecked = !isChecked;
        }
    }
}
