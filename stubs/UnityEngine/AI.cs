// Stand-in for Unity's NavMesh, plainly: an agent walks straight toward its destination at its speed;
// SamplePosition puts a point on the ground below it.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
        public bool hit;
    }

    public static class NavMesh
    {
        /// <summary>The point dropped onto the first solid surface below it (from high above); false when there is none within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            var from = new Vector3(sourcePosition.x, 10000, sourcePosition.z);
            if (!Physics.Raycast(from, Vector3.down, out RaycastHit rh, float.PositiveInfinity, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                hit.position = sourcePosition;
                return false;
            }
            hit.position = rh.point;
            hit.distance = Math.Abs(rh.point.y - sourcePosition.y);
            hit.hit = hit.distance <= maxDistance;
            return hit.hit;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updatePosition = true;
        [NonSerialized] bool stopped;
        [NonSerialized] bool hasDestination;
        [NonSerialized] Vector3 target;
        [NonSerialized] Vector3 currentVelocity;

        public bool isOnNavMesh => isActiveAndEnabled;
        public Vector3 velocity { get => currentVelocity; set => currentVelocity = value; }
        public float remainingDistance => hasDestination ? Vector3.Distance(Flat(transform.position), Flat(target)) : 0;

        /// <summary>Unity refuses these on an agent that is not on the NavMesh.</summary>
        public bool isStopped
        {
            get => stopped;
            set { Require("isStopped"); stopped = value; }
        }

        void Require(string what)
        {
            if (!isOnNavMesh) throw new InvalidOperationException("\"" + what + "\" can only be called on an active agent that has been placed on a NavMesh.");
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        public bool SetDestination(Vector3 point)
        {
            Require("SetDestination");
            target = point;
            hasDestination = true;
            return true;
        }

        public bool Warp(Vector3 position)
        {
            transform.position = position;
            hasDestination = false;
            currentVelocity = Vector3.zero;
            return true;
        }

        internal override void OnEngineDisable() { currentVelocity = Vector3.zero; }

        /// <summary>Called every frame by the engine for live, enabled agents.</summary>
        internal void Tick(float dt)
        {
            currentVelocity = Vector3.zero;
            if (!hasDestination || stopped || dt <= 0) return;
            Vector3 pos = transform.position;
            Vector3 to = target - pos;
            float dist = remainingDistance;
            if (dist <= Math.Max(stoppingDistance, 0.01f)) return;
            Vector3 step = Vector3.ClampMagnitude(to, Math.Min(speed * dt, dist));
            currentVelocity = step / dt;
            if (updatePosition) transform.position = pos + step;
            Vector3 flat = Flat(to);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
