/*
 * Runs a checkpoint race. On start it moves the player to the start transform, blocks input for
 * three seconds, shows only the first RacePoint, sets up the contestants and plays a 3-2-1
 * countdown. Each RacePoint reports the player through PlayerEnter, which moves to the next point
 * and ends the level after the last one. ContestantArrived from any contestant makes the quest
 * lost.
 */
using VallaTra.Game;
using VallaTra.Sound;
using DG.Tweening;
using MalbersAnimations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Data.Levels
{
    public class RaceQuest : MonoBehaviour
    {
        public Text countdownText;
        public Transform playerStartPos;

        public RacePoint[] points;

        public Transform[] contestantPos;
        public RaceContestant[] contestants;

        private int currentPlayerPointIndex;

        IEnumerator EnablePlayerInputAfter(MalbersInput input, float delay)
        {
            yield return new WaitForSeconds(delay);
            input.enabled = true;
        }
        void Start()
        {
            Transform player = GameState.instance.player.transform;
            player.position = playerStartPos.position;
            player.rotation = playerStartPos.rotation;

            player.gameObject.GetComponent<MalbersInput>().enabled = false;
            // WaitForSeconds follows the time scale, so input returns after three seconds of
            // scaled time.
            StartCoroutine(EnablePlayerInputAfter(player.gameObject.GetComponent<MalbersInput>(), 3f));


            // Points not set in the inspector are gathered from children in hierarchy order. At
            // least one point is needed because points[0] is read next.
            if (points == null || points.Length == 0)
            {
                points = GetComponentsInChildren<RacePoint>();
            }
            for (int i = 0; i < points.Length; i++)
            {
                points[i].gameObject.SetActive(false);
            }

            points[0].gameObject.SetActive(true);
            currentPlayerPointIndex = 0;

            for (int i = 0; i < contestants.Length; i++)
            {
                // contestantPos is indexed by contestant, so it needs at least as many entries as
                // contestants.
                contestants[i].Initialize(this, contestantPos[i]);
            }

            for (int i = 0; i < points.Length; i++)
            {
                points[i].Initialize(this);
            }

            StartAnimationCountdown(countdownText);
        }

        /// <summary>
        /// Each step grows from zero over 0.8 s, with 0.2 s delays between steps. The "1" finishes
        /// at 2.8 s, the start text then grows from 3.0 s and is hidden at 3.8 s.
        /// </summary>
        private void StartAnimationCountdown(Text countdownText)
        {
            countdownText.gameObject.SetActive(true);
            RectTransform rTrans = countdownText.gameObject.GetComponent<RectTransform>();
            rTrans.localScale = Vector3.zero;

            SoundController.Instance.Play("countdown", 1f, 1f);
            countdownText.text = "3";
            rTrans.DOScale(1f, 0.8f).OnComplete(delegate
            {
                countdownText.text = "2";
                rTrans.localScale = Vector3.zero;
                rTrans.DOScale(1f, 0.8f).SetDelay(0.2f).OnComplete(delegate
                {
                    countdownText.text = "1";
                    rTrans.localScale = Vector3.zero;
                    rTrans.DOScale(1f, 0.8f).SetDelay(0.2f).OnComplete(delegate
                    {
                        // 开始
                        countdownText.text = Utils.Singleton<LocalizationService>.Instance.GetTextByKey("startRace");
                        rTrans.localScale = Vector3.zero;
                        rTrans.DOScale(1f, 0.8f).SetDelay(0.2f).OnComplete(() => countdownText.gameObject.SetActive(false));
                    });
                });
            });

        }

        internal void PlayerEnter(RacePoint racePoint)
        {
            // Progress follows currentPlayerPointIndex. With three points, the third entry makes
            // the index 3, which fails the bound check and finishes the level.
            points[currentPlayerPointIndex].gameObject.SetActive(false);

            currentPlayerPointIndex++;
            if (currentPlayerPointIndex < points.Length)
                points[currentPlayerPointIndex].gameObject.SetActive(true);
            else
                GameState.instance.LevelFinished();
        }

        internal void ContestantArrived(RaceContestant raceContestant)
        {
            GameState.instance.LoseQuest();
        }

    }
}
