/*
 * Places family members near the player at scene start, through the scene's LevelDependentSpawner.
 * A consort appears two units to the right if the save has one. Each stored baby appears 1 to 4
 * units to the left at random. Every spawned object's SkillUpgrade is set up with its character
 * record, and SpawnBaby relies on the player and spawner cached in Start.
 */
using System.Collections.Generic;
using VallaTra.Game;
using VallaTra.Skills;
using UnityEngine;
using System.Linq;
using VallaTra.Data;

namespace VallaTra.Family
{
    public class FamilySpawner : MonoBehaviour
    {
        const string CONSORT = "Consort";
        private Transform player;
        private const string BABY = "Baby";
        private SkillData skillData;
        private LevelDependentSpawner spawner;

        void Start()
        {
            player = GameState.instance.player.transform;

            skillData = GameData.Instance.skillData;
            spawner = FindObjectOfType<LevelDependentSpawner>();
            if (!skillData.HasNoCosort)
            {
                SpawnConsort(skillData.GetCharsOfType(SkillData.CharType.Consort), spawner);
            }
            SpawnBabies(skillData.GetCharsOfType(SkillData.CharType.Baby));
        }

        private void SpawnBabies(List<SkillData.CharacterSkills> list)
        {
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    SpawnBaby(list[i]);
                }
            }
        }

        private void SpawnConsort(List<SkillData.CharacterSkills> list, LevelDependentSpawner spawner)
        {
            GameObject consort = spawner.Spawn(player.transform.position + Vector3.right * 2, CONSORT);
            // Only the first consort record is used; FirstOrDefault gives null for an empty list.
            consort.GetComponent<SkillUpgrade>().Setup(list.FirstOrDefault());
        }

        internal void SpawnBaby(SkillData.CharacterSkills babySkills)
        {
            GameObject babyBot = spawner.SpawnBaby(player.transform.position + Vector3.left * (Random.Range(1f, 4f)), BABY);
            babyBot.GetComponent<SkillUpgrade>().Setup(babySkills);
            Bot bot = babyBot.GetComponent<Bot>();
            // Removes the Bot component from the spawned baby once its SkillUpgrade is set up; the
            // removal takes effect at frame end.
            Destroy(bot);

        }
    }
}
