/*
 * Shows a character wearing the skin texture picked by its avatar number. The texture goes on the
 * first material of the character's skinned renderer.
 */
using UnityEngine;
using VallaTra.Data;
using VallaTra.Utils;
using VallaTra.Skills;

namespace VallaTra.Menu.Customization
{
    public class CustomizationMate : MonoBehaviour
    {
        [HideInInspector]
        public SkillData.CharacterSkills character;

        public SkinnedMeshRenderer charRenderer;

        public void Setup(SkillData.CharacterSkills charact)
        {
            character = charact;

            charRenderer.materials[0].SetTexture("_MainTex", Singleton<GameData>.Instance.customiztionData.skins[charact.avatarNum].playerSkin);
        }
    }
}
