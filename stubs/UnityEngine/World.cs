// Stand-in for the Unity engine: the one static world of objects, the frame loop, messages,
// coroutines, destroys, Instantiate's copy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class World
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public int waitFrame;
            public double until;
            public Coroutine handle = new Coroutine();
        }
        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static List<Routine> coroutines = new List<Routine>();
        internal static List<Invoke> invokes = new List<Invoke>();
        internal static List<Graphic> dirtyGraphics = new List<Graphic>();
        internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static string pendingScene;
        internal static List<AsyncOperation> sceneOperations = new List<AsyncOperation>();
        internal static string activeScene = "";
        internal static int frame;
        internal static double time, realtime;
        internal static int suspendAwake;
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>(roots.Where(r => !r.asset && !r.destroyed).Select(r => r.transform).Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.gameObject.destroyed) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) list.Add(mb);
            return list;
        }

        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.isActiveAndEnabled; }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            Type type = mb.GetType();
            var key = (type, name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Awake(Component c)
        {
            if (suspendAwake > 0 || !(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            // Only Awake is called. Unity also sends OnEnable right after Awake to an enabled
            // behaviour, and that call is absent here and after Instantiate.
            Call(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (suspendAwake > 0 || !go.activeInHierarchy || go.isAsset) return;
            foreach (Component c in go.components.ToList()) Awake(c);
            foreach (Transform child in go.transform) AwakeTree(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                // Only OnDestroy is sent, here and for a single component below. Unity first sends
                // OnDisable to each enabled behaviour on an active object.
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                foreach (Component c in go.components) c.destroyed = true;
                Transform t = go.transform;
                if (t._parent != null) t._parent.children.Remove(t);
                else roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
            coroutines.RemoveAll(r => r.owner.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // The routine starts even when the owner's object is inactive. Unity refuses to start
            // it and logs an error.
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            Step(r);
            if (!r.handle.done) coroutines.Add(r);
            return r.handle;
        }

        static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    r.stack.Clear();
                    break;
                }
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is WWW))
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = y;
                r.waitFrame = frame;
                if (y is WaitForSeconds ws) r.until = time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) r.until = realtime + wr.seconds;
                return;
            }
            r.handle.done = true;
        }

        static bool Ready(Routine r)
        {
            bool nextFrame = frame > r.waitFrame;
            switch (r.wait)
            {
                case WaitForSeconds _: return nextFrame && time >= r.until - 1e-6;
                case WaitForSecondsRealtime _: return nextFrame && realtime >= r.until - 1e-6;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return nextFrame;
            }
        }

        internal static void Frame(float step)
        {
            WWW.AwaitInFlight(step);
            frame++;
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;
            realtime += step;

            List<MonoBehaviour> live;
            while ((live = LiveBehaviours().Where(mb => !mb.started).ToList()).Count > 0)
                foreach (MonoBehaviour mb in live)
                {
                    if (mb.started || !Alive(mb)) continue;
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }

            live = LiveBehaviours();
            // No FixedUpdate is sent in this loop. Unity calls it on fixed time steps before
            // Update.
            foreach (MonoBehaviour mb in live) if (Alive(mb)) Call(mb, "Update");

            foreach (Invoke inv in invokes.ToList())
                if (time >= inv.at && Alive(inv.owner))
                {
                    invokes.Remove(inv);
                    Call(inv.owner, inv.method);
                }

            foreach (Routine r in coroutines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { coroutines.Remove(r); continue; }
                if (!Ready(r)) continue;
                Step(r);
                if (r.handle.done) coroutines.Remove(r);
            }

            foreach (MonoBehaviour mb in live) if (Alive(mb)) Call(mb, "LateUpdate");
            // OnAnimatorMove comes after LateUpdate here. Unity sends it during the animation
            // update, before LateUpdate.
            foreach (MonoBehaviour mb in live)
                if (Alive(mb) && mb.GetComponent<Animator>() is Animator a && a.enabled) Call(mb, "OnAnimatorMove");

            // OnTriggerStay is sent once per rendered frame here. Unity sends it on each physics
            // step.
            foreach (Physics.Contact contact in Physics.contacts.ToList())
            {
                if (!contact.trigger || !contact.other) { Physics.contacts.Remove(contact); continue; }
                Physics.Send(contact.trigger, contact.other, "OnTriggerStay");
            }

            foreach (Graphic g in dirtyGraphics.ToList()) g.Rebuild();
            dirtyGraphics.Clear();

            foreach (var pending in pendingDestroys.ToList())
                if (time >= pending.Value - 1e-6)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }

            if (pendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in roots.Where(r => !r.keep).ToList()) DestroyNow(root);
            pendingDestroys.RemoveAll(p => !p.Key);
            Physics.contacts.Clear();
            activeScene = name;
            foreach (AsyncOperation op in sceneOperations) op.isDone = true;
            sceneOperations.Clear();
            SceneManager.RaiseLoaded(new Scene(name));
        }

        internal static void Reset()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            invokes.Clear();
            dirtyGraphics.Clear();
            prefabs.Clear();
            sceneOperations.Clear();
            Physics.contacts.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            pendingScene = null;
            activeScene = "";
            time = realtime = 0;
            Time.timeScale = 1;
            Input.Reset();
        }
    }

    /// <summary>Copies a hierarchy as Instantiate does: serialized fields, references into the copy remapped.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            World.suspendAwake++;
            GameObject root;
            try
            {
                root = CopyTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                root.name = source.name + "(Clone)";
                root.transform.SetParent(parent, false);
                if (parent == null && position == null)
                {
                    root.transform.localPosition = source.transform.position;
                    root.transform.localRotation = source.transform.rotation;
                }
                if (position != null) root.transform.position = position.Value;
                if (rotation != null) root.transform.rotation = rotation.Value;
            }
            finally
            {
                World.suspendAwake--;
            }
            World.AwakeTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Map(f.GetValue(from), map));
                }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is UnityEventBase e) return e.Copy(x => (Object)Map(x, map));
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            // Lists, arrays of non-Object elements and other class instances are returned as they
            // are, so the clone shares them with the original. Unity's Instantiate gives the clone
            // its own serialized copies.
            return value;
        }
    }
}
