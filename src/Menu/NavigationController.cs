/*
 * Keeps static navigation state: Awake records each NavigationElement found and an empty back
 * stack, then opens startElement. Elements push themselves when opened with closeAllOtherWindows,
 * and BackMenuElement pops the current one and returns the one beneath.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Menu
{
	public class NavigationController : MonoBehaviour
	{
		[SerializeField]
		private NavigationElement startElement;

		private static NavigationElement[] allNavigationElements;

		private static Stack<NavigationElement> elementCallStack;

		private void Awake()
		{
			allNavigationElements = FindObjectsOfType<NavigationElement>();
			elementCallStack = new Stack<NavigationElement>();
			startElement.Open();
		}

		public static void CloseAllNavigationElements()
		{
			if (allNavigationElements != null)
			{
				for (int i = 0; i < allNavigationElements.Length; i++)
				{
					allNavigationElements[i].Close();
				}
			}
		}

		public static void SetActiveNavigationElement(NavigationElement navigationElement)
		{
			elementCallStack.Push(navigationElement);
		}

		public static NavigationElement BackMenuElement()
		{
			// Needs at least two entries; Pop or Peek on an empty stack throws.
			elementCallStack.Pop();
			return elementCallStack.Peek();
		}
	}
}
