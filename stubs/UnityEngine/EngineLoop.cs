// Stand-in for Unity's engine (UnityEngine): the player loop the host drives — messages, frames,
// coroutines, Instantiate and Destroy, 2-D trigger overlaps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<Component> components = new List<Component>();   // the scene, in creation order
        private static MonoBehaviour[] behaviours;   // snapshots of the scene, remade when it changes
        private static Collider2D[] colliders;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        private static int frame;

        // One frame: Start for new components, FixedUpdate, triggers, Update, coroutines, due Destroys.
        public static void Frame(float dt)
        {
            frame++;
            Time.Advance(dt);
            MonoBehaviour[] all = Behaviours();
            MonoBehaviour[] starting = all.Where(b => !b.started && Runs(b)).ToArray();
            foreach (MonoBehaviour b in starting)
            {
                if (!b.pauseSent)
                {
                    b.pauseSent = true;
                    Send(b, "OnApplicationPause", false);
                }
            }
            foreach (MonoBehaviour b in starting)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs exactly once per Frame whatever dt is, and no LateUpdate is sent.
            // Unity runs FixedUpdate on a fixed timestep, zero or more times per frame, and sends
            // LateUpdate after Update.
            Tick(all, "FixedUpdate");
            Triggers();
            Tick(all, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && frame >= co.wakeFrame && Time.now >= co.wakeTime && Time.realNow >= co.realWakeTime)
                {
                    Step(co);
                }
            }
            List<KeyValuePair<Object, double>> due = doomed.FindAll(d => d.Value <= Time.now);
            doomed.RemoveAll(d => d.Value <= Time.now);
            foreach (KeyValuePair<Object, double> d in due)
            {
                DestroyNow(d.Key);
            }
            if (due.Count > 0)
            {
                components.RemoveAll(c => c.destroyed);
                behaviours = null;
            }
            coroutines.RemoveAll(c => c.done);
            Input.Clear();
        }

        private static void Tick(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour b in all)
            {
                if (b.started && Method(b.GetType(), message, 0) != null && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (double left = seconds; left > 1e-6; left -= step)
            {
                Frame((float)Math.Min(step, left));
            }
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.awoken && Runs(b))
                {
                    b.pauseSent = true;
                    Send(b, "OnApplicationPause", paused);
                }
            }
        }

        // A fresh scene: every object is forgotten (and tests as destroyed), time and prefabs reset.
        public static void Reset()
        {
            // Unlike loading a scene in Unity, no OnDisable or OnDestroy is sent, and no object is
            // kept across the reset.
            foreach (Component c in components)
            {
                c.destroyed = true;
                c.gameObject.destroyed = true;
            }
            components.Clear();
            behaviours = null;
            coroutines.Clear();
            doomed.Clear();
            frame = 0;
            Time.Reset();
            Input.Clear();
            Resources.Clear();
            PlayerPrefs.Forget();
        }

        internal static void Register(Component c)
        {
            components.Add(c);
            behaviours = null;
        }

        private static MonoBehaviour[] Behaviours()
        {
            if (behaviours == null)
            {
                behaviours = components.OfType<MonoBehaviour>().ToArray();
                colliders = components.OfType<Collider2D>().ToArray();
            }
            return behaviours;
        }

        // --- messages and activation ---

        internal static bool Live(GameObject go)
        {
            return !go.destroyed && !go.isAsset && go.activeInHierarchy;
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && Live(b.gameObject);
        }

        // Calls the named method, private or not, declared on the class or a base class; a throw is
        // printed and the caller goes on, as in Unity.
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            try
            {
                Method(b.GetType(), message, args.Length)?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo Method(Type type, string message, int argc)
        {
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == argc);
                }
                messages[(type, message)] = m;
            }
            return m;
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && Live(b.gameObject))
            {
                SetEnabled(b, true);
            }
        }

        internal static void SetEnabled(MonoBehaviour b, bool on)
        {
            if (b.onEnabled != on)
            {
                b.onEnabled = on;
                Send(b, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = Live(go);
            if (now != was)
            {
                SetTreeActive(go, now);
            }
        }

        // Awake/OnEnable, or OnDisable and the end of coroutines, down the active part of the tree.
        private static void SetTreeActive(GameObject go, bool on)
        {
            foreach (Component c in go.comps.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed)
                {
                    continue;
                }
                if (!on)
                {
                    Stop(b);
                }
                else if (Live(go))
                {
                    Wake(b);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                if (t.gameObject.active)
                {
                    SetTreeActive(t.gameObject, on);
                }
            }
        }

        private static void Stop(MonoBehaviour b)
        {
            SetEnabled(b, false);
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, b))
                {
                    co.done = true;
                }
            }
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!Live(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs to the next yield: null waits a frame, WaitForSeconds game time, WaitForSecondsRealtime
        // unscaled time, an IEnumerator nests.
        private static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // Any yielded value other than an IEnumerator waits one frame, plus its seconds
                // for WaitForSeconds or WaitForSecondsRealtime. Unity also waits on other kinds by
                // their meaning, such as on a yielded Coroutine until it ends, or on
                // WaitForEndOfFrame within the same frame.
                co.wakeFrame = frame + 1;
                co.wakeTime = top.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
                co.realWakeTime = top.Current is WaitForSecondsRealtime r ? Time.realNow + r.seconds : 0;
                return;
            }
            co.done = true;
        }

        // --- Destroy ---

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
            }
        }

        /// <summary>
        /// OnDestroy is never sent here, though Unity sends it to each destroyed MonoBehaviour;
        /// only OnDisable reaches those that were enabled on a live object.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (Live(go))
                {
                    SetTreeActive(go, false);
                }
                go.transform.m_Parent?.children.Remove(go.transform);
                Kill(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Stop(b);
                }
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.comps)
            {
                c.destroyed = true;
            }
            foreach (Transform t in go.transform.children)
            {
                Kill(t.gameObject);
            }
        }

        // --- Instantiate: a deep copy whose references into the copied tree point at the copies ---

        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    foreach (FieldInfo f in Serialized(from.GetType()))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(from), map));
                    }
                }
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            Adopt(copy);
            if (Live(copy))
            {
                SetTreeActive(copy, true);
            }
            return (T)map[original];
        }

        // Built as an asset (no messages) until the whole tree is there.
        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, true) { active = src.active, tag = src.tag };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.comps.Skip(1))
            {
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            if (!(parent is null))
            {
                go.transform.m_Parent = parent;
                parent.children.Add(go.transform);
            }
            foreach (Transform t in src.transform.children)
            {
                CopyTree(t.gameObject, go.transform, map);
            }
            return go;
        }

        /// <summary>
        /// Only Object references into the copied tree and generic lists are remapped, the lists as
        /// new lists. Arrays, serializable class instances and fields of types Unity cannot
        /// serialize, such as dictionaries, are shared with the original here. Unity's Instantiate
        /// gives the copy its own arrays and class instances and leaves unserializable fields at
        /// their initial values.
        /// </summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object x in list)
                {
                    l.Add(Remap(x, map));
                }
                return l;
            }
            return value;
        }

        private static void Adopt(GameObject go)
        {
            go.isAsset = false;
            foreach (Component c in go.comps)
            {
                Register(c);
            }
            foreach (Transform t in go.transform.children)
            {
                Adopt(t.gameObject);
            }
        }

        // A registered prefab leaves the scene.
        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Component c in go.comps)
            {
                components.Remove(c);
            }
            behaviours = null;
            foreach (Transform t in go.transform.children)
            {
                MakeAsset(t.gameObject);
            }
        }

        // The fields Unity's serializer keeps: public or [SerializeField], not readonly or [NonSerialized].
        private static FieldInfo[] Serialized(Type type)
        {
            if (!serialized.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))));
                }
                serialized[type] = fields = list.ToArray();
            }
            return fields;
        }

        // As the serializer does, serialized lists and UnityEvents start empty rather than null.
        internal static void InitSerializedFields(Component c)
        {
            // Arrays and serializable class fields stay null here, whereas Unity's serializer also
            // fills them with empty arrays and new instances.
            foreach (FieldInfo f in Serialized(c.GetType()))
            {
                Type t = f.FieldType;
                bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                if ((list || t == typeof(UnityEvent)) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Activator.CreateInstance(t));
                }
            }
        }

        // --- 2-D triggers: boxes of Collider2D.size centred on the object's x, y ---

        private static void Triggers()
        {
            // Only OnTriggerStay2D is sent, on every frame the boxes overlap, with no Rigidbody2D
            // needed and rotation, scale and layers ignored. Unity also sends OnTriggerEnter2D and
            // OnTriggerExit2D and needs a Rigidbody2D on one side.
            Behaviours();
            Collider2D[] cols = colliders.Where(c => !c.destroyed && c.enabled && Live(c.gameObject)).ToArray();
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Vector3 p = a.transform.position, q = b.transform.position;
                    bool overlap = Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && overlap)
                    {
                        Stay(a, b);
                        Stay(b, a);
                    }
                }
            }
        }

        private static void Stay(Collider2D self, Collider2D other)
        {
            foreach (MonoBehaviour b in self.gameObject.comps.OfType<MonoBehaviour>().ToArray())
            {
                if (Runs(b))
                {
                    Send(b, "OnTriggerStay2D", other);
                }
            }
        }
    }
}
