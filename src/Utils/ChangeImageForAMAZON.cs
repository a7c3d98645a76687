/*
 * Holds an inspector sprite field; Start does nothing with it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Utils
{
    public class ChangeImageForAMAZON : MonoBehaviour
    {
        public Sprite amazonVersionSprite;

        private void Start()
        {
        }
    }
}
