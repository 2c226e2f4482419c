// Stand-in for the Unity engine's frame loop, for the host program and the tests: it calls the
// scripts' Awake, Start, Update and physics messages, resumes coroutines and carries out Destroy.
// No physics engine: the host says when two objects touched.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_Destroyed = new List<Object>();
        private static double s_Time;

        /// <summary>
        /// One frame of deltaTime seconds: Awake and Start for scripts that have not had them, Update,
        /// the coroutines whose wait is over, then the frame's Destroy calls.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            s_Time += deltaTime;
            List<MonoBehaviour> scripts = s_Objects.SelectMany(o => o.m_Components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts)
            {
                Awake(script);
                if (!script.m_Started && script.m_Awoken && script.gameObject.activeInHierarchy)
                {
                    script.m_Started = true;
                    Send(script, "Start");
                }
            }

            scripts.ForEach(script => Send(script, "Update"));

            foreach (Coroutine coroutine in s_Coroutines.Where(c => c.m_ResumeAt <= s_Time).ToList())
            {
                if (s_Coroutines.Remove(coroutine))
                {
                    Resume(coroutine);
                }
            }

            s_Destroyed.ForEach(Remove);
            s_Destroyed.Clear();
        }

        /// <summary>
        /// The host's word that two objects touched: each one's scripts get OnTriggerEnter2D with the
        /// other's Collider2D, or OnCollisionEnter2D when it is no trigger.
        /// </summary>
        public static void Touch(GameObject a, GameObject b, bool trigger)
        {
            foreach ((GameObject self, GameObject other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour script in self.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    if (trigger)
                    {
                        Send(script, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
                    }
                    else
                    {
                        Send(script, "OnCollisionEnter2D", new Collision2D { gameObject = other });
                    }
                }
            }
        }

        /// <summary>
        /// Unloads the scene: every object, coroutine and pending Destroy goes.
        /// </summary>
        public static void Clear()
        {
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_Destroyed.Clear();
        }

        internal static void Awake(MonoBehaviour script)
        {
            if (script != null && !script.m_Awoken && script.gameObject.activeInHierarchy)
            {
                script.m_Awoken = true;
                Send(script, "Awake");
            }
        }

        internal static Coroutine Resume(Coroutine coroutine)
        {
            if (coroutine.m_Routine.MoveNext())
            {
                coroutine.m_ResumeAt = s_Time + ((coroutine.m_Routine.Current as WaitForSeconds)?.m_Seconds ?? 0);
                s_Coroutines.Add(coroutine);
            }

            return coroutine;
        }

        /// <summary>
        /// Calls a script's message method, if it has one, on an active object. An exception is
        /// printed and the frame goes on, as in the engine's console.
        /// </summary>
        private static void Send(MonoBehaviour script, string method, params object[] args)
        {
            if (script.m_Destroyed || !script.gameObject.activeInHierarchy)
            {
                return;
            }

            try
            {
                script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                while (gameObject.transform.childCount > 0)
                {
                    Remove(gameObject.transform.GetChild(0).gameObject);
                }

                gameObject.transform.SetParent(null);
                s_Objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.m_Components.Remove(component);
            }
        }
    }
}
