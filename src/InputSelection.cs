/*
 * Declares an empty component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class InputSelection : MonoBehaviour
{
}
