// Stand-in for Unity's player loop: object registry, messages found by name, activation,
// destruction, coroutines and Invoke. Driven by TestLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static long tick;

        /// <summary>While a scene is built no message is sent; the objects wake together afterwards, as after a scene load.</summary>
        internal static bool building;

        enum Phase { Fixed, Update, EndOfFrame }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public double at;
            public float repeat;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
        }

        internal static GameObject[] GameObjects() { return objects.FindAll(o => !o.destroyed).ToArray(); }

        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (GameObject go in GameObjects())
                    if (go.activeInHierarchy) yield return go;
            foreach (Component c in components.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy) yield return c;
        }

        // ---- messages -------------------------------------------------------------------------

        /// <summary>An instance method by name, private or inherited, with no parameter or one that takes argType.</summary>
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            (Type, string, Type) key = (type, name, argType);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType))
                    {
                        found = m;
                        break;
                    }
                }
            methods[key] = found;
            return found;
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        internal static object SendMessageTo(object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, null);
            return m == null ? null : Call(target, m, null);
        }

        internal static object CallMessage(object target, string name, object arg)
        {
            MethodInfo m = arg == null ? FindMethod(target.GetType(), name, null) : null;
            if (m == null) m = FindMethod(target.GetType(), name, arg == null ? typeof(object) : arg.GetType());
            if (m == null) return null;
            return Call(target, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        /// <summary>A message with one argument (OnTriggerEnter(Collider) etc.) to every script on the object, disabled ones too.</summary>
        internal static void SendTo(GameObject go, string name, object arg)
        {
            if (go == null || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                // Only a method whose one parameter accepts the argument's type is found, so a
                // parameterless OnCollisionEnter() is never called here, while Unity calls it.
                MethodInfo m = FindMethod(b.GetType(), name, arg.GetType());
                if (m != null) Call(b, m, new[] { arg });
            }
        }

        // ---- activation -----------------------------------------------------------------------

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy) ActivateComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (building || b == null || b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                SendMessageTo(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy)
            {
                b.enableCalled = true;
                SendMessageTo(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (building) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null) continue;
                StopCoroutines(b, x => true);
                if (!b.enableCalled) continue;
                b.enableCalled = false;
                SendMessageTo(b, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour be)
        {
            MonoBehaviour b = be as MonoBehaviour;
            if (building || b == null || b.destroyed || b.go == null || !b.go.activeInHierarchy) return;
            if (b.enabled) ActivateComponent(b);
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                SendMessageTo(b, "OnDisable");
            }
        }

        // ---- destruction ----------------------------------------------------------------------

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Tree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).enableCalled)
                        {
                            ((MonoBehaviour)c).enableCalled = false;
                            SendMessageTo(c, "OnDisable");
                        }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) SendMessageTo(c, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                }
                go.transform.DetachFromParent();
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted.");
                return;
            }
            if (comp != null)
            {
                MonoBehaviour b = comp as MonoBehaviour;
                if (b != null && b.enableCalled)
                {
                    b.enableCalled = false;
                    SendMessageTo(b, "OnDisable");
                }
                if (b != null && b.awoken) SendMessageTo(b, "OnDestroy");
                Forget(comp);
                comp.go.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void Tree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children) Tree(child.gameObject, list);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour b = c as MonoBehaviour;
            if ((object)b == null) return;
            StopCoroutines(b, x => true);
            CancelInvoke(b, null);
        }

        /// <summary>Destroys every root object; keepPersistent spares DontDestroyOnLoad ones.</summary>
        /// <summary>Runs build with messages held back, then wakes every active root (Awake and OnEnable).</summary>
        internal static void Build(Action build)
        {
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in GameObjects())
                if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
        }

        internal static void DestroyRoots(bool keepPersistent)
        {
            foreach (GameObject go in GameObjects())
                if (!go.destroyed && go.transform.parent == null && !(keepPersistent && go.dontDestroyOnLoad)) DestroyNow(go);
        }

        // ---- coroutines -----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.waitFor = y;
                c.yieldFrame = Time.frameCount;
                c.yieldTick = tick;
                if (y is WaitForSeconds) c.resumeAt = Time.timeAsDouble + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, Phase p)
        {
            object w = c.waitFor;
            if (p == Phase.Fixed) return w is WaitForFixedUpdate && tick > c.yieldTick;
            if (p == Phase.EndOfFrame) return w is WaitForEndOfFrame && tick > c.yieldTick;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || Time.frameCount <= c.yieldFrame) return false;
            if (w is WaitForSeconds) return Time.timeAsDouble >= c.resumeAt - 1e-9;
            if (w is Coroutine) return ((Coroutine)w).done;
            return true;
        }

        static void CoroutinePass(Phase p)
        {
            tick++;
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c, p)) Advance(c);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && match(c)) c.done = true;
        }

        // ---- Invoke ---------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, name = name, at = Time.timeAsDouble + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(e => e.owner == (object)owner && (name == null || e.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Exists(e => e.owner == (object)owner && (name == null || e.name == name));
        }

        static void InvokePass()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || Time.timeAsDouble < e.at - 1e-9) continue;
                if (e.repeat > 0f) e.at += e.repeat;
                else invokes.Remove(e);
                if (!e.owner.destroyed) CallMessage(e.owner, e.name, null);
            }
        }

        // ---- the frame ------------------------------------------------------------------------

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.enableCalled && b.started) SendMessageTo(b, message);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.enableCalled || b.started) continue;
                b.started = true;
                IEnumerator e = SendMessageTo(b, "Start") as IEnumerator;
                if (e != null) StartCoroutine(b, e, "Start");
            }
        }

        internal static void Frame()
        {
            Input.BeginFrame();
            Time.Advance();
            RunStarts();
            while (Time.NextFixedStep())
            {
                RunStarts();
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                CoroutinePass(Phase.Fixed);
            }
            Time.EndFixed();
            RunStarts();
            Each("Update");
            InvokePass();
            CoroutinePass(Phase.Update);
            Each("LateUpdate");
            foreach (KeyValuePair<Object, double> d in destroyQueue.ToArray())
                if (Time.timeAsDouble >= d.Value - 1e-9)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            CoroutinePass(Phase.EndOfFrame);
            SceneManagement.SceneManager.LoadPending();
            Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
        }

        internal static void Clear()
        {
            DestroyRoots(false);
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Compact();
        }
    }
}
