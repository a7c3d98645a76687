/*
 * Marks a candidate consort in the world and turns it into a family member. If the player already
 * has a consort, Start immediately converts this object using the first stored consort's stats.
 * Otherwise it shows the effect and lets the family controller offer a make-family button while
 * the player is inside the trigger. Conversion attaches ConsortFamily and SkillUpgrade, releases
 * the object from its level spawner and removes this component.
 */
using System.Linq;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Family
{
    public class Consort : MonoBehaviour
    {
        public GameObject fx;
        private FamilyController family;

        private void Start()
        {
            if (!Singleton<GameData>.Instance.skillData.HasNoCosort)
            {
                MakeFamilyConsort(Singleton<GameData>.Instance.skillData.GetCharsOfType(SkillData.CharType.Consort).FirstOrDefault());
            }
            else
            {
                fx.SetActive(true);
                family = FindObjectOfType<FamilyController>();
            }
        }

        public void MakeFamilyConsort(SkillData.CharacterSkills stats)
        {
            if (!gameObject.GetComponent<ConsortFamily>())
            {
                gameObject.AddComponent<ConsortFamily>();
            }
            if (!gameObject.GetComponent<SkillUpgrade>())
            {
                gameObject.AddComponent<SkillUpgrade>();
            }

            gameObject.GetComponent<SkillUpgrade>().Setup(stats);

            Bot bot = GetComponent<Bot>();

            if (bot != null)
            {
                // Only a bot owned by a LevelDependentSpawner is unregistered and destroyed; any
                // other bot stays attached.
                LevelDependentSpawner spawner = bot.spawner as LevelDependentSpawner;
                if (spawner != null)
                {
                    spawner.RemoveFromSpawner(bot);
                    Destroy(bot);
                }
            }
            Destroy(fx);
            Destroy(this);
        }

        private void OnTriggerEnter(Collider other)
        {
            // family is set only when no consort exists, so once one does, these triggers show no
            // button.
            if (other.transform.GetComponentInParent<Player>() != null)
            {
                if (family != null)
                {
                    family.ActivateButtonMakeFamily(true, this);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.transform.GetComponentInParent<Player>() != null)
            {
                if (family != null)
                {
                    family.ActivateButtonMakeFamily(false);
                }
            }
        }
    }
}
