/*
 * Deactivates its GameObject on Start; OpenStorePage builds a Play Store link by appending the
 * application identifier to the details URL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Utils
{
    public class RateApp : MonoBehaviour
    {
        void Start()
        {
            gameObject.SetActive(false);
            Debug.Log("====>RateApp关闭");
        }

        private static void OpenStorePage()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        }
    }
}
