// Stand-in for the game engine's player loop and scene manager: the frame loop that the host
// drives, the script calls in the engine's order, coroutines, Invoke, Destroy, Instantiate and
// scenes registered by build index. Not part of the engine's API; host/ and tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Frame hands this fixed length to Time.BeginFrame for every frame, however much real time
        /// has passed, unlike Unity, where each frame's deltaTime follows the real time the frame
        /// took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static List<GameObject> roots = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<(Object target, float at)> pendingDestroys = new List<(Object, float)>();
        static Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static List<GameObject> built;
        static int pendingScene = -1;
        static float fixedTime;
        static bool resetting;

        /// <summary>Lines the engine and the stand-ins log (sounds, URLs, ads, Debug.Log).</summary>
        public static event Action<string> Logged;

        public static int ActiveScene { get; private set; } = -1;

        public static void Log(string line) { Logged?.Invoke(line); }

        /// <summary>Destroys every object, forgets every scene and resets time and input.</summary>
        public static void Reset()
        {
            resetting = true;
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            resetting = false;
            roots.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
            sceneBuilders.Clear(); built = null; pendingScene = -1; ActiveScene = -1; fixedTime = 0;
            Logged = null;
            Time.Reset(); Input.Reset();
            SceneManager.ClearLoaded();
        }

        public static void RegisterScene(int buildIndex, Action builder) { sceneBuilders[buildIndex] = builder; }

        /// <summary>Makes an asset (a prefab): built with no script called, then inactive and
        /// outside every scene, so LoadScene never destroys it and Find never finds it.</summary>
        public static GameObject MakeAsset(Func<GameObject> make)
        {
            List<GameObject> outer = built;
            built = new List<GameObject>();
            GameObject go = make();
            built = outer;
            go.active = false;
            go.isAsset = true;
            RemoveRoot(go);
            return go;
        }

        internal static void RequestScene(int buildIndex) { pendingScene = buildIndex; }

        public static void LoadSceneNow(int buildIndex)
        {
            pendingScene = -1;
            foreach (GameObject go in roots.ToArray())
                if (!go.keptOnLoad) DestroyNow(go);
            ActiveScene = buildIndex;
            built = new List<GameObject>();
            sceneBuilders[buildIndex]();
            List<GameObject> made = built;
            built = null;
            foreach (GameObject go in made)
                if (go.transform.parent == null && go.activeInHierarchy) ActiveChanged(go, true);
            SceneManager.RaiseLoaded(buildIndex);
        }

        internal static void AddRoot(GameObject go)
        {
            if (go.isAsset) return;
            roots.Add(go);
            built?.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>Every scene object (kept ones too), roots in creation order, parents before children.</summary>
        public static List<GameObject> SceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Collect(root.transform, all);
            return all;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            if (t.gameObject.destroyed) return;
            all.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray()) Collect(child, all);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb && mb.enabled && mb.awoken) list.Add(mb);
            return list;
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                // Only a parameterless method that returns void is found, so a Start or other
                // message declared as IEnumerator is never called here, unlike Unity, which runs
                // such a Start as a coroutine.
                if (m != null && m.ReturnType == typeof(void)) return m;
            }
            return null;
        }

        // ---- activation ----

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (built != null) return;
            if (nowActive) { foreach (GameObject g in Subtree(go)) if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) Activate(c); }
            else DeactivateTree(go.transform);
        }

        // The object and those below it that were active with it (not those inactive by themselves).
        static void DeactivateTree(Transform t)
        {
            Deactivate(t.gameObject);
            foreach (Transform child in t.children.ToArray())
                if (child.gameObject.active && !child.gameObject.destroyed) DeactivateTree(child);
        }

        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(go.transform, list);
            return list;
        }

        internal static void Activate(Component c)
        {
            if (built != null || c.destroyed || !(c is MonoBehaviour mb)) return;
            if (!mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.Call("Awake");
                if (mb.destroyed) return;
            }
            if (mb.enabled) mb.Call("OnEnable");
        }

        static void Deactivate(GameObject go)
        {
            if (resetting) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    coroutines.RemoveAll(r => r.owner == mb);
                    if (mb.enabled) mb.Call("OnDisable");
                }
                else if (c is Rigidbody2D body) body.velocity = Vector2.zero; // leaves the simulation at rest
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Component c in go.components.ToArray()) Finish(c);
                go.destroyed = true;
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                else RemoveRoot(go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) mb.Call("OnDisable");
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(r => r.owner == mb);
                invokes.RemoveAll(i => i.target == mb);
                if (mb.awoken && !resetting) mb.Call("OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == owner && co.routine == routine)
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
        }

        // Runs the routine to its next yield: WaitForSeconds waits scaled time, anything else a frame.
        static void Step(Coroutine co)
        {
            // Any yielded value other than WaitForSeconds resumes on the next frame's coroutine
            // pass, so yielding a Coroutine or a nested IEnumerator does not wait for it to
            // finish, unlike Unity, which waits until that routine completes.
            if (!co.routine.MoveNext())
            {
                co.done = true;
                coroutines.Remove(co);
            }
            else if (co.routine.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add((target, method, Time.time + time));
        }

        // ---- the frame ----

        /// <summary>Runs one frame: fixed steps, Start, Update, coroutines, Invoke, LateUpdate, then
        /// the end of the frame (destroys, scene load, input reset).</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            float step = Time.fixedDeltaTime;
            fixedTime += Time.deltaTime;
            while (fixedTime >= step - 1e-6f && Time.timeScale > 0)
            {
                fixedTime -= step;
                float dt = Time.deltaTime;
                Time.deltaTime = step;
                foreach (MonoBehaviour mb in LiveBehaviours())
                {
                    if (!Live(mb)) continue;
                    StartIfNeeded(mb);
                    if (Live(mb)) mb.Call("FixedUpdate");
                }
                Physics2D.Simulate(step);
                Time.deltaTime = dt;
            }

            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!Live(mb)) continue;
                StartIfNeeded(mb);
                if (Live(mb)) mb.Call("Update");
            }

            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > Time.time + 1e-5f || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (!inv.target.destroyed && inv.target.gameObject.activeInHierarchy) inv.target.Call(inv.method);
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.resumeAt > Time.time + 1e-5f) continue;
                Step(co);
            }

            foreach (MonoBehaviour mb in LiveBehaviours())
                if (Live(mb) && mb.started) mb.Call("LateUpdate");

            foreach (var d in pendingDestroys.ToArray())
                if (d.at <= Time.time + 1e-5f) { pendingDestroys.Remove(d); DestroyNow(d.target); }

            if (pendingScene >= 0) LoadSceneNow(pendingScene);
            Input.EndFrame();
        }

        static void StartIfNeeded(MonoBehaviour mb)
        {
            if (mb.started) return;
            mb.started = true;
            mb.Call("Start");
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
                built?.Add(copy);
            }
            else AddRoot(copy);
            if (copy.activeInHierarchy) ActiveChanged(copy, true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            Transform t = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            GameObject copy = new GameObject(t, source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = t;
                t.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
#pragma warning disable SYSLIB0050 // [NonSerialized] marks what the engine does not copy
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
#pragma warning restore SYSLIB0050
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engineType && typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) a.SetValue(CopyValue(array.GetValue(i), map), i);
                return a;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) l.Add(CopyValue(item, map));
                return l;
            }
            // Any other reference, such as an instance of a [Serializable] class, is shared by the
            // original and the clone in this stub, unlike Unity, which gives the clone its own
            // copy of such a field.
            return value;
        }
    }
}
