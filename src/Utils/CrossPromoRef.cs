/*
 * Hides its own GameObject on start and gives the button a listener that only writes a log line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Utils
{
    public class CrossPromoRef : MonoBehaviour
    {
        public string playMarketBundle;
        public Button button;
        private void Start()
        {
			
            gameObject.SetActive(false);
			button.onClick.AddListener(() =>
			{
                Debug.Log("====>其他游戏");
			});
        }
    }
}
