/*
 * A menu panel opened by its buttons or by code: Open activates element, opens linked elements and
 * raises ElementOpened, and Close deactivates it and raises ElementClosed only if it was visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu
{
	public class NavigationElement : MonoBehaviour
	{
		[Tooltip("Навигационный элемент для взаимодействия")]
		[SerializeField]
		protected GameObject element;

		[Tooltip("Другие навигационные элементы которые откроются вместе с этим элементом")]
		[SerializeField]
		protected NavigationElement[] otherNavigationElementsToOpen;

		[Tooltip("Кнопки, которые откроют навигационный элемент")]
		[SerializeField]
		protected Button[] openButtons;

		[Tooltip("Перед открытием элемента, закрыть все остальные элементы")]
		[SerializeField]
		protected bool closeAllOtherWindows = false;
        
		public event Action ElementOpened;
		public event Action ElementClosed;

		protected virtual void Awake()
		{
			for (int i = 0; i < openButtons.Length; i++)
			{
				openButtons[i].onClick.AddListener(() =>
				{
					Open();
				});
			}
		}

		public virtual void Open()
		{
			// Closing all panels includes this one, which is reactivated below; only elements with
			// this flag enter the back stack.
			if (closeAllOtherWindows == true)
			{
				NavigationController.CloseAllNavigationElements();
				NavigationController.SetActiveNavigationElement(this);
			}

			element.SetActive(true);

			// Linked elements open after this one, so their own flags and events apply in turn.
			for (int i = 0; i < otherNavigationElementsToOpen.Length; i++)
			{
				otherNavigationElementsToOpen[i].Open();
			}

			if (ElementOpened != null)
			{
				ElementOpened();
			}
		}

		public void Close()
		{
			bool wasActiveBeforeClose = element.activeInHierarchy;
			element.SetActive(false);

			// Checked so closing every panel does not raise ElementClosed for panels already
			// hidden.
			if (ElementClosed != null && wasActiveBeforeClose)
			{
				ElementClosed();
			}
		}
	}
}
