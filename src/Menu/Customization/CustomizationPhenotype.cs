/*
 * Empty component with no fields or methods.
 */
using UnityEngine;
using VallaTra.Data;
using VallaTra.Utils;
using VallaTra.Skills;

namespace VallaTra.Menu.Customization
{
    public class CustomizationPhenotype : MonoBehaviour
    {
    }
}
