// Stand-in for the Rewired input plugin: its entry point, the four pad players, the system player and the pads plugged in.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType
    {
        Joystick
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();

        public class PlayerHelper
        {
            internal readonly Player[] pads = { new Player("Player0"), new Player("Player1"), new Player("Player2"), new Player("Player3") };
            internal readonly Player system = new Player("System");
            readonly IList<Player> all;

            internal PlayerHelper()
            {
                all = Array.AsReadOnly(new[] { pads[0], pads[1], pads[2], pads[3], system });
            }

            // The four pad players, then the system player.
            public IList<Player> AllPlayers
            {
                get { return all; }
            }

            public Player GetPlayer(int playerId)
            {
                return pads[playerId];
            }

            public Player GetSystemPlayer()
            {
                return system;
            }
        }

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();

            // Joysticks are the only controllers the pads have.
            public Controller[] GetControllers(ControllerType controllerType)
            {
                return joysticks.ToArray();
            }
        }
    }
}
