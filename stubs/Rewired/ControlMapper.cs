// Stand-in for the Rewired input plugin: the control remap screen and the language data it shows its texts in.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public LanguageData language;
    }

    public class LanguageData : UnityEngine.Object
    {
    }
}
