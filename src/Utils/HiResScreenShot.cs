/*
 * Holds a target camera, a resolution defaulting to 1920 by 1080, and a private flag; it has no
 * methods.
 */
using UnityEngine;
namespace VallaTra.Utils
{
    public class HiResScreenShot : MonoBehaviour
    {
        public Camera targetCamera;
        public int resWidth = 1920;
        public int resHeight = 1080;

        private bool takeHiResShot = false;
    }
}
