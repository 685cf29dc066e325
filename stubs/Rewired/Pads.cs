// Stand-in for the Rewired input plugin: the device side, not the plugin's API; the host or a test presses the pads' actions here.
namespace Rewired
{
    public static class Pads
    {
        // Pads 0 to 3 are ReInput.players.GetPlayer(0..3); this id is the system player, which the menus read.
        public const int SystemPlayer = -1;

        static Player Get(int player)
        {
            return player == SystemPlayer ? ReInput.players.system : ReInput.players.pads[player];
        }

        public static void Press(int player, string actionName)
        {
            Get(player).Set(actionName, 1f);
        }

        public static void Release(int player, string actionName)
        {
            Get(player).Set(actionName, 0f);
        }

        public static void SetAxis(int player, string actionName, float value)
        {
            Get(player).Set(actionName, value);
        }

        // Plugs a new joystick into the player (listed by ReInput.controllers too) and hands it back, e.g. to read its motors.
        public static Joystick Plug(int player, bool supportsVibration)
        {
            Joystick joystick = new Joystick(supportsVibration);
            ReInput.controllers.joysticks.Add(joystick);
            Get(player).controllers.AddController(joystick, false);
            return joystick;
        }

        // Between two runs: every action released, maps enabled, joysticks unplugged.
        public static void Reset()
        {
            ReInput.controllers.joysticks.Clear();
            foreach (Player player in ReInput.players.AllPlayers)
            {
                player.Clear();
            }
        }
    }
}
