// Stand-in for the Rewired input plugin: a player, reading its actions by name, with its joysticks and maps.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        internal readonly string name;
        // An action's value: 1 or 0 for a button, -1 to 1 for an axis; non-zero reads as pressed.
        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly Dictionary<string, int> changedFrames = new Dictionary<string, int>();
        public readonly ControllerHelper controllers;

        internal Player(string name)
        {
            this.name = name;
            controllers = new ControllerHelper();
        }

        public bool GetButton(string actionName)
        {
            return GetAxisRaw(actionName) != 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            return GetButton(actionName) && ChangedThisFrame(actionName);
        }

        public bool GetButtonUp(string actionName)
        {
            return !GetButton(actionName) && ChangedThisFrame(actionName);
        }

        public float GetAxisRaw(string actionName)
        {
            float value;
            return controllers.maps.enabled && values.TryGetValue(actionName, out value) ? value : 0f;
        }

        bool ChangedThisFrame(string actionName)
        {
            int frame;
            return controllers.maps.enabled && changedFrames.TryGetValue(actionName, out frame) && frame == Time.frameCount;
        }

        // The device side: a change between pressed (non-zero) and released shows in the next frame's Down / Up.
        internal void Set(string actionName, float value)
        {
            float old;
            values.TryGetValue(actionName, out old);
            if ((old != 0f) != (value != 0f))
            {
                changedFrames[actionName] = Time.frameCount + 1;
            }
            values[actionName] = value;
        }

        internal void Clear()
        {
            values.Clear();
            changedFrames.Clear();
            controllers.joysticks.Clear();
            controllers.maps.enabled = true;
        }

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            public readonly MapHelper maps = new MapHelper();

            public IList<Joystick> Joysticks
            {
                get { return joysticks.AsReadOnly(); }
            }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                Joystick joystick = (Joystick)controller;
                if (removeFromOtherPlayers)
                {
                    foreach (Player player in ReInput.players.AllPlayers)
                    {
                        player.controllers.joysticks.Remove(joystick);
                    }
                }
                if (!joysticks.Contains(joystick))
                {
                    joysticks.Add(joystick);
                }
            }
        }

        public class MapHelper
        {
            internal bool enabled = true;

            // While a player's maps are off it reads no input: no button, no axis, no Down / Up.
            public void SetAllMapsEnabled(bool state)
            {
                enabled = state;
            }
        }
    }
}
