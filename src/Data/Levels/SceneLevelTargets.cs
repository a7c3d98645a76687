/*
 * A MonoBehaviour with no fields or methods, so adding it to an object changes no behaviour by
 * itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace VallaTra.Data.Levels
{
    public class SceneLevelTargets : MonoBehaviour
    {
    }
}
