/*
 * A navigation element whose back button pops the navigation stack and opens the element left on
 * top.
 */
using UnityEngine;
using UnityEngine.UI;

using VallaTra.Utils;

namespace VallaTra.Menu
{
	public class BackButtonNavigationElement : NavigationElement
	{
		[SerializeField]
		Button backButton;

        public override void Open()
        {
            base.Open();

            // Cleared first so repeated opens leave one handler.
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(() =>
            {
                NavigationController.BackMenuElement().Open();
            });
        }
	}
}
