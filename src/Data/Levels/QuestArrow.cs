/*
 * Points an arrow at the nearest active quest target: Enable gathers IArrowTarget components under
 * the given objects and starts two coroutines, one turning the arrow toward currentTarget every
 * frame and one re-choosing the target every 1.2 seconds. When no active target is left, the
 * recalculation ends itself and stops the pointing coroutine; Disable or disabling the component
 * stops both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class QuestArrow : MonoBehaviour
    {
        [SerializeField] Transform arrowTransform;

        List<IArrowTarget> targets;
        Transform currentTarget;

        Coroutine pointOnTargetCr;
        Coroutine recalculateTargetCr;
        /// <summary>
        /// True while a target exists; clearing it ends the RecalculateTarget loop.
        /// </summary>
        bool hasTargets;

        internal void Enable(List<GameObject> questObjects)
        {
            // Reuses the list, so targets from an earlier call are dropped.
            if (targets != null)
            {
                targets.Clear();
            }
            else
            {
                targets = new List<IArrowTarget>();
            }

            for (int i = 0; i < questObjects.Count; i++)
            {
                // Includes components on the object itself; inactive children are skipped by this
                // overload.
                IArrowTarget[] childTargets = questObjects[i].GetComponentsInChildren<IArrowTarget>();
                if (childTargets != null && childTargets.Length > 0)
                {
                    targets.AddRange(childTargets);
                }
            }

            if (targets.Count > 0)
            {
                currentTarget = CalculateTarget();
                // The coroutines start only when an active target is found right away; otherwise
                // CalculateTarget has already hidden the arrow.
                hasTargets = false;
                if (currentTarget != null)
                {
                    hasTargets = true;
                    pointOnTargetCr = StartCoroutine(PointOnTarget());
                    recalculateTargetCr = StartCoroutine(RecalculateTarget());
                }
            }
        }

        IEnumerator RecalculateTarget()
        {
            var delay = new WaitForSeconds(1.2f);
            while (hasTargets)
            {
                yield return delay;
                currentTarget = CalculateTarget();
                if (currentTarget == null)
                {
                    hasTargets = false;
                    if (pointOnTargetCr != null)
                    {
                        StopCoroutine(pointOnTargetCr);
                    }
                }
            }
        }

        IEnumerator PointOnTarget()
        {
            while (true)
            {
                arrowTransform.LookAt(currentTarget);
                yield return null;
            }
        }

        /// <summary>
        /// Picks the active target with the smallest distance from the arrow and shows the arrow
        /// only when that distance exceeds the target's DistDrawArrow, e.g. with DistDrawArrow 5 a
        /// distance of 12 shows it and 3 hides it; with no active target it hides the arrow and
        /// returns null.
        /// </summary>
        private Transform CalculateTarget()
        {
            float dist = float.MaxValue;
            Vector3 p = arrowTransform.position;
            IArrowTarget target = null;
            Transform targetTransofrm = null;
            for (int i = 0; i < targets.Count; i++)
            {
                float d = Vector3.Distance(p, targets[i].GetTransform().position);
                if (targets[i].IsActive && d < dist)
                {
                    target = targets[i];
                    targetTransofrm = targets[i].GetTransform();
                    dist = d;
                }
            }

            if (target != null)
            {
                arrowTransform.gameObject.SetActive(dist > target.DistDrawArrow);
            }
            else
            {
                arrowTransform.gameObject.SetActive(false);
            }

            return targetTransofrm;

        }

        internal void Disable()
        {
            StopAllCoroutines();
            arrowTransform.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
