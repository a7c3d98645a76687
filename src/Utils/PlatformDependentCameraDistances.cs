/*
 * On Start, sets the far clip plane of the Camera on this GameObject to mobileDistance, 120 by
 * default.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public class PlatformDependentCameraDistances : MonoBehaviour
    {
        [SerializeField]
        private float mobileDistance = 120;

        [SerializeField]
        private float webDistance = 250;

        void Start()
        {
            GetComponent<Camera>().farClipPlane = mobileDistance;
        }
    }
}
