// Stand-in for the Rewired input plugin: a controller, and the joystick (pad) with its two vibration motors.
namespace Rewired
{
    public abstract class Controller
    {
    }

    public class Joystick : Controller
    {
        public bool supportsVibration { get; private set; }
        public float leftMotor { get; private set; }
        public float rightMotor { get; private set; }

        internal Joystick(bool supportsVibration)
        {
            this.supportsVibration = supportsVibration;
        }

        public void SetVibration(float leftMotorLevel, float rightMotorLevel)
        {
            if (!supportsVibration)
            {
                return;
            }
            leftMotor = leftMotorLevel;
            rightMotor = rightMotorLevel;
        }

        public void StopVibration()
        {
            leftMotor = 0f;
            rightMotor = 0f;
        }
    }
}
