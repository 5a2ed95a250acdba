// Stand-in for the Unity engine: the host side that plays the engine's part (the frame loop, the
// messages it sends, coroutines, destroys and copies of objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedTime;
        static bool inFrame;

        /// <summary>Scaled and unscaled seconds played since the last reset.</summary>
        static float time;
        static float realTime;

        /// <summary>What the scripts threw: logged and passed over, as Unity does.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Clears the scene and all of the stand-in's own state.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            errors.Clear();
            time = realTime = fixedTime = 0;
            inFrame = false;
            Time.timeScale = 1;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            Application.Reset();
            Screen.Reset();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            AudioListener.pause = false;
            AudioListener.volume = 1;
            Physics2D.Reset();
            // Always seeds 0 here, so every run repeats the same random numbers. Unity seeds
            // Random differently at each start.
            Random.InitState(0);
        }

        /// <summary>Host side: a new object kept out of the scene, to be copied with Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.isPrefab = true;
            return prefab;
        }

        /// <summary>Plays frames of 1/60 s for that many seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++)
            {
                Step(1f / 60f);
            }
        }

        /// <summary>Plays one frame of that many seconds.</summary>
        public static void Step(float seconds)
        {
            SceneManagement.SceneManager.LoadPending(true);
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            realTime += seconds;
            inFrame = true;
            try
            {
                WakeAll();
                if (Time.timeScale > 0)
                {
                    fixedTime += Time.deltaTime;
                    // Unlike Unity, no maximum allowed timestep limits this catch-up, so a long
                    // step plays every fixed step it covers.
                    while (fixedTime >= Time.fixedDeltaTime - 1e-5f)
                    {
                        fixedTime -= Time.fixedDeltaTime;
                        Time.inFixedStep = true;
                        Send("FixedUpdate");
                        Physics2D.Simulate(Time.fixedDeltaTime);
                        Time.inFixedStep = false;
                    }
                }
                // Only FixedUpdate and Update are sent. Unity also sends LateUpdate each frame,
                // which never runs here.
                Send("Update");
                RunCoroutines();
                foreach (GameObject g in Objects())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Animator animator && animator.IsActiveAndEnabled)
                        {
                            animator.Advance();
                        }
                        else if (c is AudioSource audio && audio.IsActiveAndEnabled)
                        {
                            audio.Advance();
                        }
                    }
                }
                DestroyPending();
            }
            finally
            {
                Time.inFixedStep = false;
                inFrame = false;
            }
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending(false);
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }

        /// <summary>The live objects of the scene, in creation order.</summary>
        public static List<GameObject> Objects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in objects)
            {
                if (!g.destroyed && g.InScene)
                {
                    list.Add(g);
                }
            }
            return list;
        }

        /// <summary>Destroys every object of the scene at once (a scene load).</summary>
        internal static void ClearScene()
        {
            foreach (GameObject g in Objects())
            {
                if (g.transform.parent == null)
                {
                    DestroyNow(g);
                }
            }
            objects.RemoveAll(g => g.destroyed);
        }

        /// <summary>New objects made while a script runs wake at once, as in Unity; the host's wake at the next frame.</summary>
        internal static void WakeNew()
        {
            if (inFrame)
            {
                WakeAll();
            }
        }

        static void WakeAll()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (GameObject g in Objects())
                {
                    if (!g.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour m && !m.awoken && !m.destroyed)
                        {
                            m.awoken = true;
                            again = true;
                            Call(m, "Awake");
                        }
                    }
                }
            }
        }

        static void StartAll()
        {
            foreach (GameObject g in Objects())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.awoken && !m.started && m.IsActiveAndEnabled)
                    {
                        m.started = true;
                        Call(m, "Start");
                    }
                }
            }
        }

        /// <summary>Sends a message to every enabled behaviour on an active object of the scene.</summary>
        static void Send(string message)
        {
            StartAll();
            foreach (GameObject g in Objects())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour m && m.started && m.IsActiveAndEnabled)
                    {
                        Call(m, message);
                    }
                }
            }
        }

        /// <summary>Sends a message with one argument to the behaviours of one object.</summary>
        internal static void SendTo(GameObject g, string message, object argument)
        {
            if (g.destroyed || !g.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour m && m.IsActiveAndEnabled)
                {
                    Call(m, message, argument);
                }
            }
        }

        /// <summary>Calls a method by name, private or public, as the engine, an animation event or a UI event does.</summary>
        public static void Call(MonoBehaviour target, string message, params object[] arguments)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + message + "/" + arguments.Length;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == arguments.Length)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                methods[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, arguments);
                if (result is IEnumerator routine)
                {
                    target.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Debug.Log(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            try
            {
                while (coroutine.stack.Count > 0)
                {
                    IEnumerator top = coroutine.stack.Peek();
                    if (!top.MoveNext())
                    {
                        coroutine.stack.Pop();
                        continue;
                    }
                    object current = top.Current;
                    if (current is IEnumerator nested)
                    {
                        coroutine.stack.Push(nested);
                        continue;
                    }
                    coroutine.waitFor = current;
                    coroutine.since = time;
                    coroutine.sinceReal = realTime;
                    return;
                }
            }
            catch (Exception e)
            {
                errors.Add(e);
                Debug.Log(e);
            }
            coroutine.done = true;
        }

        static bool Ready(Coroutine coroutine)
        {
            object wait = coroutine.waitFor;
            if (wait is WaitForSeconds seconds)
            {
                return time - coroutine.since >= seconds.seconds - 1e-4f;
            }
            if (wait is WaitForSecondsRealtime real)
            {
                return realTime - coroutine.sinceReal >= real.seconds - 1e-4f;
            }
            if (wait is Coroutine other)
            {
                return other.done || other.stopped;
            }
            // Any other yielded value resumes on the next frame. That includes an AsyncOperation,
            // which Unity would wait on until it completes.
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                MonoBehaviour owner = coroutine.owner;
                if (coroutine.done || coroutine.stopped || owner.destroyed || !owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                    continue;
                }
                if (Ready(coroutine))
                {
                    Advance(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Deactivating an object stops the coroutines of it and its children, and ends its contacts.</summary>
        internal static void Deactivated()
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                }
            }
            Physics2D.Removed();
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time + t));
        }

        static void DestroyPending()
        {
            foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray())
            {
                if (pending.Value <= time + 1e-4f)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            objects.RemoveAll(g => g.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                g.transform.SetParent(null);
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
            Physics2D.Removed();
        }

        /// <summary>Copies an object and its children with every component and the public fields of the game's own
        /// behaviours; references into the copied hierarchy point at the copies.</summary>
        internal static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyObjects(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            return copy;
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component target = c is Transform && !(c is RectTransform) ? copy.transform : c is Transform ? copy.AddComponent<RectTransform>() : copy.AddComponent(c.GetType());
                map[c] = target;
                pairs.Add(new KeyValuePair<Component, Component>(c, target));
            }
            copy.transform.SetParent(parent);
            copy.transform.localPositionValue = source.transform.localPositionValue;
            copy.transform.localRotationValue = source.transform.localRotationValue;
            copy.transform.localScaleValue = source.transform.localScaleValue;
            foreach (Transform child in source.transform.children)
            {
                CopyObjects(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Transform)
            {
                if (source is RectTransform rect)
                {
                    ((RectTransform)target).sizeDelta = rect.sizeDelta;
                }
                return;
            }
            if (source is Behaviour behaviour)
            {
                ((Behaviour)target).enabledValue = behaviour.enabledValue;
            }
            // Only public fields of the game's own types are copied. Unity's Instantiate also
            // copies private fields marked SerializeField. It gives unserializable fields such as
            // a Dictionary fresh values, while here the copy shares the source's.
            bool own = source.GetType().Assembly != typeof(Host).Assembly;
            for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (own && !field.IsPublic)
                    {
                        continue;
                    }
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is System.Array array)
            {
                System.Array copy = (System.Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float since;
        internal float sinceReal;
        internal bool stopped;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    /// <summary>
    /// This class is empty, with none of Unity's isDone, progress or allowSceneActivation.
    /// </summary>
    public class AsyncOperation
    {
    }
}
