/*
 * Hangs the player from a balloon by a joint and draws a line from the balloon to the player's
 * tongue bone. OnEnable makes the player's Rigidbody kinematic, saves its mass and sets it to
 * 0.05, then places the balloon 1 unit above the tongue and connects the joint. A coroutine makes
 * the body non-kinematic one frame later. Update redraws the line every frame, and OnDisable puts
 * the saved mass back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestBaloon : MonoBehaviour
    {
        [SerializeField] private Joint joint;
        [SerializeField] private LineRenderer line;
        [SerializeField] private Transform lineStart;

        private Rigidbody playerRb;
        private float playerInitialMass;
        private Transform tongueTr;

        private void OnEnable()
        {
            playerRb = Game.GameState.instance.player.gameObject.GetComponent<Rigidbody>();
            // The body stays kinematic while the balloon is moved and the joint is attached;
            // MakePlayerNonKinematic releases it on the next frame.
            playerRb.isKinematic = true;
            playerInitialMass = playerRb.mass;
            playerRb.mass = 0.05f;

            // Fixed bone path under the player. Every name must exist below the one before it, or
            // the chained Find calls fail.
            tongueTr = playerRb.transform.Find("CG").Find("Pelvis").Find("Spine").Find("Spine1").Find("Spine2").Find("Neck").Find("Head").Find("Jaw").Find("Tongue");

            transform.position = tongueTr.position + Vector3.up;

            joint.connectedBody = playerRb;

            StartCoroutine(MakePlayerNonKinematic(playerRb));
        }

        private void OnDisable()
        {
            // Only the mass is restored here; isKinematic and the joint's connection are left as
            // they are.
            playerRb.mass = playerInitialMass;
        }

        private void Update()
        {
            line.SetPosition(0, lineStart.position);
            line.SetPosition(1, tongueTr.position);
        }

        private IEnumerator MakePlayerNonKinematic(Rigidbody playerRb)
        {
            // Waits one frame before the body is allowed to move under physics again.
            yield return null;
            playerRb.isKinematic = false;
        }
    }
}
