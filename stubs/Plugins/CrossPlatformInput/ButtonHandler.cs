// Stand-in for Standard Assets' ButtonHandler: an on-screen button whose EventTrigger entries call
// SetDownState / SetUpState, holding the virtual button Name down while the pointer is down.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class ButtonHandler : MonoBehaviour
    {
        public string Name;

        public void SetDownState()
        {
            CrossPlatformInputManager.SetButtonDown(Name);
        }

        public void SetUpState()
        {
            CrossPlatformInputManager.SetButtonUp(Name);
        }
    }
}
