/*
 * Empty component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Utils;
using UnityEngine.Events;
using VallaTra.Data;

namespace VallaTra.Menu.Customization
{
    public class CustomizationSpotsController : MonoBehaviour
    {
    }
}
