// A plain stand-in for the Unity engine, not the engine itself: the host's part, which loads an
// empty scene and runs the player loop one frame at a time.
using System.Collections.Generic;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static IReadOnlyList<GameObject> objects => GameObject.scene;

        /// <summary>Unloads the scene (its objects get OnDisable) and resets time, input and quit.</summary>
        public static void NewScene()
        {
            foreach (GameObject o in GameObject.scene.ToArray())
                o.SetActive(false);
            GameObject.scene.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Input.Reset();
            Application.quitRequested = false;
        }

        /// <summary>One frame of dt seconds: Start, Update, agents, coroutines, IK, then input's frame ends.</summary>
        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            foreach (MonoBehaviour b in GameObject.Active<MonoBehaviour>())
            {
                if (b.enabled && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in GameObject.Active<MonoBehaviour>())
                if (b.enabled && b.started)
                    b.Send("Update");
            foreach (NavMeshAgent agent in GameObject.Active<NavMeshAgent>())
                if (agent.enabled)
                    agent.Advance(dt);
            foreach (MonoBehaviour b in GameObject.Active<MonoBehaviour>())
                if (b.enabled)
                    b.StepCoroutines();
            foreach (MonoBehaviour b in GameObject.Active<MonoBehaviour>())
                if (b.enabled && b.GetComponent<Animator>() is Animator anim && anim.enabled)
                    b.Send("OnAnimatorIK", 0);
            Input.EndFrame();
        }
    }
}
