/*
 * Empty component with no members, so it changes nothing by itself.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public class SetInactiveForAMAZON : MonoBehaviour { }
}
