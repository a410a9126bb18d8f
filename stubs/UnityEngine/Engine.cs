// Stand-in for the Unity engine: the example's door into it. These calls are not Unity's API; they
// are what the engine itself would do around the scripts: run a frame, take input, keep prefabs,
// wire the inspector's listeners, send pointer events and keep the PlayerPrefs file.
using System;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 1f / 30f;

        /// <summary>The file PlayerPrefs.Save writes and a new run reads.</summary>
        public static string PrefsPath
        {
            get { return PlayerPrefs.path; }
            set { PlayerPrefs.path = value; PlayerPrefs.Load(); }
        }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>Application.identifier, the app's bundle id.</summary>
        public static string Identifier = "com.crash.cars";

        public static void Frame() { World.Frame(Step); }

        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Step));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Empties the world, as a new start of the program would; PlayerPrefs are read again from their file.</summary>
        public static void Reset()
        {
            World.Reset();
            QuitRequested = false;
            PlayerPrefs.Load();
        }

        /// <summary>Builds a scene's objects as a scene file is read: each Awake runs once all of them are wired.</summary>
        public static void Build(Action build)
        {
            World.suspendAwake++;
            try
            {
                build();
            }
            finally
            {
                World.suspendAwake--;
            }
            foreach (GameObject root in World.roots.ToList()) World.AwakeTree(root);
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            World.roots.Remove(prefab);
            prefab.asset = true;
            World.prefabs[path] = prefab;
        }

        public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
        public static void SetMouse(bool held, Vector3 position) { Input.SetMouse(held, position); }

        /// <summary>A listener set in the inspector: a method of target by name, with fixed arguments or, given none, the event's own.</summary>
        public static void Wire(UnityEventBase unityEvent, Object target, string method, params object[] args)
        {
            unityEvent.persistent.Add(new UnityEventBase.Persistent { target = target, method = method, args = args.Length == 0 ? null : args });
        }

        /// <summary>Sends a pointer event to the nearest object from go upwards that handles it.</summary>
        public static void Pointer<T>(GameObject go, Action<T, PointerEventData> send) where T : class
        {
            var data = new PointerEventData { position = new Vector2(Screen.width / 2, Screen.height / 2) };
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) send(h, data);
                return;
            }
        }

        /// <summary>A tap on go: pointer down, up and click.</summary>
        public static void Click(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            Pointer<IPointerDownHandler>(go, (h, d) => h.OnPointerDown(d));
            Pointer<IPointerUpHandler>(go, (h, d) => h.OnPointerUp(d));
            Pointer<IPointerClickHandler>(go, (h, d) => h.OnPointerClick(d));
        }

        /// <summary>other enters or leaves the trigger; while inside, OnTriggerStay reaches both each frame.</summary>
        public static void Trigger(Collider trigger, Collider other, bool enter)
        {
            Physics.contacts.RemoveAll(c => c.trigger == trigger && c.other == other);
            if (enter) Physics.contacts.Add(new Physics.Contact { trigger = trigger, other = other });
            Physics.Send(trigger, other, enter ? "OnTriggerEnter" : "OnTriggerExit");
        }

        /// <summary>A collision between the two colliders, sent to both sides' OnCollisionEnter or OnCollisionExit.</summary>
        public static void Collide(Collider a, Collider b, Vector3 relativeVelocity, bool enter)
        {
            string message = enter ? "OnCollisionEnter" : "OnCollisionExit";
            var point = new ContactPoint { point = b.transform.position, normal = Vector3.up };
            a.gameObject.SendMessage(message, new Collision { collider = b, relativeVelocity = relativeVelocity, contacts = new[] { point } });
            b.gameObject.SendMessage(message, new Collision { collider = a, relativeVelocity = relativeVelocity, contacts = new[] { point } });
        }
    }
}
