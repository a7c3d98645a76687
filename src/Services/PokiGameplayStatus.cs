/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace VallaTra.Services
{
    public class PokiGameplayStatus : MonoBehaviour
    {
    }
}
