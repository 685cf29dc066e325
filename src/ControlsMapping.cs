/*
 * Declares an empty component with no fields or methods.
 */
using UnityEngine;
using Rewired;

public class ControlsMapping : MonoBehaviour {
}
