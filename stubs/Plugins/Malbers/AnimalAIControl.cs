// Stand-in for the Malbers animal controller's AnimalAIControl: steers the NavMeshAgent of its
// object toward the target given by SetTarget, every frame.
using UnityEngine;
using UnityEngine.AI;

namespace MalbersAnimations
{
    public class AnimalAIControl : MonoBehaviour
    {
        private NavMeshAgent agent;
        private Transform target;

        public void SetTarget(Transform target)
        {
            this.target = target;
        }

        private void Update()
        {
            if (agent == null)
            {
                agent = GetComponentInChildren<NavMeshAgent>();
            }
            if (agent != null && target != null && agent.isActiveAndEnabled)
            {
                agent.SetDestination(target.position);
            }
        }
    }
}
