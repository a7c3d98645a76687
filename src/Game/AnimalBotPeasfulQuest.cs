/*
 * A quest variant of the peaceful animal that stays still while the player is more than 30 units
 * away. OnEnable saves the configured speed and sets it to zero, then a coroutine checks the
 * distance once a second and either restores the speed or zeroes it. Death deactivates the object
 * after one frame instead of waiting to return it to the pool.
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
    public class AnimalBotPeasfulQuest : AnimalBotPeasful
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
