/*
 * While this object is enabled, it deactivates each scene object named in disableForMission, and
 * it reactivates those same objects when it is disabled. GameObject.Find sees only active objects,
 * so names that are already inactive or missing leave a null slot and are skipped.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestEnableDisableObj : MonoBehaviour
    {
        [SerializeField] private string[] disableForMission;
        GameObject[] disabledObjs;

        private void OnEnable()
        {
            disabledObjs = new GameObject[disableForMission.Length];
            for (int i = 0; i < disableForMission.Length; i++)
            {
                var objectToDisable = GameObject.Find(disableForMission[i]);
                if (objectToDisable != null)
                {
                    objectToDisable.SetActive(false);
                    disabledObjs[i] = objectToDisable;
                }
            }
        }

        private void OnDisable()
        {
            for (int i = 0; i < disableForMission.Length; i++)
            {
                if (disabledObjs[i] != null)
                    disabledObjs[i].SetActive(true);
            }
        }
    }
}
