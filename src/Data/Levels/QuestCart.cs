/*
 * Attaches a cart to the player on enable. It copies the player's position and rotation, joins the
 * two at a fixed anchor, and keeps the player's body kinematic until the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using VallaTra.Game;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Data.Levels
{
    public class QuestCart : MonoBehaviour
    {
        [SerializeField] private Joint joint;

        private void OnEnable()
        {
            var playerRb = GameState.instance.player.gameObject.GetComponent<Rigidbody>();
            playerRb.isKinematic = true;
            // Auto-configure is turned off so that the connectedAnchor below is used as given: 0.7
            // up and 0.32 forward in the player's local space.
            joint.autoConfigureConnectedAnchor = false;
            transform.position = playerRb.transform.position;
            transform.rotation = playerRb.transform.rotation;
            joint.connectedAnchor = new Vector3(0, 0.7f, 0.32f);
            joint.connectedBody = playerRb;

            StartCoroutine(MakePlayerNonKinematic(playerRb));
        }

        private IEnumerator MakePlayerNonKinematic(Rigidbody playerRb)
        {
            // Waits one frame after the joint is attached before the player's body moves under
            // physics again.
            yield return null;
            playerRb.isKinematic = false;
        }
    }
}
