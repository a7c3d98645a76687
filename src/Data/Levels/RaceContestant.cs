/*
 * Runs an AI racer through the race quest's points in order. Initialize warps it to the start, and
 * after 3 seconds it targets the first point. Update moves it to the next point each time it gets
 * close, and after the last point it reports to RaceQuest once.
 */
using System.Collections;
using System.Collections.Generic;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Data.Levels
{
    public class RaceContestant : MonoBehaviour
    {
        public NavMeshAgent agent;
        public AnimalAIControl animalControl;

        private int currentPointIndex;
        private RacePoint[] points;
        private RaceQuest quest;
        
        private bool finished;
        private bool started;
        private bool lastFrameNavmeshEnabled;
        /// <summary>
        /// Counts up from the moment the component is created and is reset only when a point is
        /// reached, not in Initialize.
        /// </summary>
        private float timeDelay;

        public void Initialize(RaceQuest quest, Transform startPoint)
        {
            this.quest = quest;
            points = quest.points;
            finished = false;
            started = false;
            agent.Warp(startPoint.position);
            transform.rotation = startPoint.rotation;
            currentPointIndex = 0;
            lastFrameNavmeshEnabled = true;
            StartCoroutine(StartContestant());
            
        }
        
        private IEnumerator StartContestant()
        {
            yield return new WaitForSeconds(3);
            SetDestination(points[currentPointIndex]);
            started = true;
        }

        private void SetDestination(RacePoint point)
        {
            animalControl.SetTarget(point.transform);
            agent.SetDestination(point.transform.position);
        }

        private void Update()
        {
            timeDelay += Time.deltaTime;
            // Advances only when all of these hold: the agent is within 2 units of its
            // destination, at least 1.5 s have passed since the last advance, and the agent was
            // also enabled on the previous frame. The last condition means the first frame after
            // the agent comes back never advances.
            if (started && agent.isActiveAndEnabled && agent.remainingDistance < 2f && !finished && timeDelay > 1.5f && lastFrameNavmeshEnabled)
            {
                timeDelay = 0;
                currentPointIndex++;
                Debug.Log(currentPointIndex);
                // With 3 points, indices 0, 1 and 2 are targeted in turn; reaching the third
                // raises the index to 3 and finishes the race.
                if (currentPointIndex < points.Length) 
                {
                    SetDestination(points[currentPointIndex]);
                }
                else
                {
                    finished = true;
                    quest.ContestantArrived(this);
                }

                
            }
            // Recorded after the check so that the next frame can tell whether the agent has just
            // been re-enabled.
            lastFrameNavmeshEnabled = agent.isActiveAndEnabled;
        }
    }
}
