// Stand-in for the Malbers animal controller's MalbersInput: while enabled, feeds the Animal on
// its object from the cross-platform input each frame (axes Horizontal/Vertical, Fire1 attack,
// Jump, the held Sprint button).
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace MalbersAnimations
{
    public class MalbersInput : MonoBehaviour
    {
        private Animal animal;

        private void Update()
        {
            if (animal == null)
            {
                animal = GetComponent<Animal>();
                if (animal == null)
                {
                    return;
                }
            }

            animal.Move(new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), 0f,
                CrossPlatformInputManager.GetAxis("Vertical")));
            animal.Sprint = CrossPlatformInputManager.GetButton("Sprint");
            if (CrossPlatformInputManager.GetButtonDown("Fire1"))
            {
                animal.Attack1 = true;
            }
            if (CrossPlatformInputManager.GetButtonDown("Jump"))
            {
                animal.Jump = true;
            }
        }

        // Disabled input leaves the animal standing.
        private void OnDisable()
        {
            if (animal != null)
            {
                animal.Move(Vector3.zero);
                animal.Sprint = false;
            }
        }
    }
}
