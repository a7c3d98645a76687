/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class EatableFinder : MonoBehaviour
    {
    }
}
