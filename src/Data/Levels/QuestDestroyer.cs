/*
 * On enable, parents this object to the player's head bone, found by a fixed child path, and
 * zeroes its local position and rotation so that it moves with the head.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestDestroyer : MonoBehaviour
    {
        private void OnEnable()
        {
            var player = Game.GameState.instance.player.transform;
            var head = player.Find("CG").Find("Pelvis").Find("Spine").Find("Spine1").Find("Spine2").Find("Neck").Find("Head");
            transform.SetParent(head);
            transform.localPosition = new Vector3(0, 0, 0);
            transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
