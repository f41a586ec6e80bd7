// Stand-in for UnityEngine (not Unity's code): NavMeshAgent that moves in a straight line toward its destination each frame (no navmesh).
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each frame moves every active, enabled agent straight toward its destination at full speed,
    /// stopping at stoppingDistance and turning on the horizontal plane; unlike Unity, there is no
    /// navmesh, path search or acceleration.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        static NavMeshAgent() { FrameLoop.Updated += UpdateAll; }

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; set; }

        Vector3 target;

        public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
        public void Stop() { isStopped = true; velocity = Vector3.zero; }
        public void Resume() { isStopped = false; }
        public void Move(Vector3 offset) { transform.position += offset; }

        static void UpdateAll()
        {
            float dt = Time.deltaTime;
            foreach (var go in FrameLoop.AllObjects.Where(g => g != null && g.activeInHierarchy).ToList())
                foreach (var agent in go.GetComponents<NavMeshAgent>())
                    if (agent != null && agent.isActiveAndEnabled) agent.Tick(dt);
        }

        void Tick(float dt)
        {
            if (!hasPath || isStopped || !updatePosition) { velocity = Vector3.zero; return; }
            Vector3 pos = transform.position, to = target - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-5f) { velocity = Vector3.zero; return; }
            Vector3 dir = to / dist;
            float step = MathF.Min(speed * dt, dist - stoppingDistance);
            velocity = dir * speed;
            transform.position = pos + dir * step;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
