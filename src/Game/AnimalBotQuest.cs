/*
 * An AnimalBot variant that stops while the player is more than 30 units away. OnEnable saves the
 * inherited speed and zeroes it, and a coroutine checks the distance each second to restore or
 * zero it. Death deactivates the object after one frame instead of waiting to return it to the
 * pool.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Sound;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

namespace VallaTra.Game
{
    public class AnimalBotQuest : AnimalBot
    {
        private float initialSpeed;
        private Transform player;
        protected override void OnEnable()
        {
            base.OnEnable();

            player = GameState.instance.player.transform;
            initialSpeed = speed;
            speed = 0;
            StartCoroutine(ChangeSpeed());
        }

        private IEnumerator ChangeSpeed()
        {
            var second = new WaitForSeconds(1);
            float dis;
            while (gameObject.activeInHierarchy)
            {
                dis = Vector3.Distance(player.position, transform.position);
                if (dis > 30)
                    speed = 0;
                else
                    speed = initialSpeed;
                yield return second;
            }
        }

        protected override void OnDisable()
        {
            // The speed must be restored here, or the next OnEnable would save 0 as initialSpeed.
            speed = initialSpeed;
            StopAllCoroutines();
        }

        protected override IEnumerator Death()
        {
            yield return null;
            transform.gameObject.SetActive(false);
            yield break;
        }
    }
}
