// Stand-in for the Unity engine (UnityEngine): the player loop that runs the scripts' messages, coroutines, destruction, copies and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scripts' lifecycle through Frame, which advances time, then runs pending Start
    /// calls and fixed steps (FixedUpdate, then physics), then Update, ready coroutines,
    /// LateUpdate, end-of-frame coroutines, queued destroys and at most one queued scene load.
    /// Refresh sends Awake, OnEnable and OnDisable as objects enter the scene or change active
    /// state. It is held off while building is above zero, as during Clone and Load, which refresh
    /// the result afterwards. Message methods are found by reflection on the scripts' own classes
    /// and cached per type and name. A coroutine keeps a stack of nested enumerators and resumes
    /// once its yielded instruction is ready.
    /// </summary>
    internal static class Engine
    {
        internal enum Phase
        {
            Update,
            EndOfFrame
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int building;
        internal static bool inFixedStep;
        static float fixedAccumulator;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        // An error of the engine's own (a script asking for what isn't there), logged and kept for the host.
        internal static void Fail(string message)
        {
            Debug.LogError(message);
            Host.errors.Add(message);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => g.InScene).ToList();
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects().Where(g => g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component component in go.components.ToList())
                {
                    if (!component.destroyed && type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
        }

        internal static Component Attach(GameObject go, Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = go;
            go.components.Add(component);
            return component;
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Transform t in go.transform.Walk(true).ToList())
            {
                foreach (Behaviour behaviour in t.gameObject.components.OfType<Behaviour>().ToList())
                {
                    Refresh(behaviour);
                }
                if (!t.gameObject.activeInHierarchy)
                {
                    StopCoroutines(c => c.owner.gameObject == t.gameObject);
                }
            }
        }

        internal static void Refresh(Behaviour behaviour)
        {
            if (behaviour == null || building > 0)
            {
                return;
            }
            GameObject go = behaviour.gameObject;
            bool active = go.InScene && go.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake", null, false);
                if (behaviour.destroyed || !go.activeInHierarchy)
                {
                    return;
                }
            }
            bool live = active && behaviour.enabled;
            if (live && !behaviour.live)
            {
                behaviour.live = true;
                if (!behaviour.started)
                {
                    pendingStarts.Add(behaviour);
                }
                Send(behaviour, "OnEnable", null, false);
                AudioSource source = behaviour as AudioSource;
                if (source != null && source.playOnAwake && source.clip != null)
                {
                    source.Play();
                }
            }
            else if (!live && behaviour.live)
            {
                behaviour.live = false;
                Send(behaviour, "OnDisable", null, false);
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                }
                methods[key] = method;
            }
            return method;
        }

        internal static object Call(Behaviour behaviour, string name, object value)
        {
            MethodInfo method = Method(behaviour.GetType(), name);
            if (method == null)
            {
                Fail("Method " + name + " not found on " + behaviour);
                return null;
            }
            return Invoke(behaviour, method, value);
        }

        static object Invoke(Behaviour behaviour, MethodInfo method, object value)
        {
            try
            {
                return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool Send(Behaviour behaviour, string name, object value, bool withValue)
        {
            MethodInfo method = Method(behaviour.GetType(), name);
            if (method == null || (!withValue && method.GetParameters().Length > 0))
            {
                return false;
            }
            IEnumerator routine = Invoke(behaviour, method, value) as IEnumerator;
            if (routine != null && !behaviour.destroyed)
            {
                StartCoroutine((MonoBehaviour)behaviour, routine, null);
            }
            return true;
        }

        static void Broadcast(string name)
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.live && behaviour.started && !behaviour.destroyed)
                    {
                        Send(behaviour, name, null, false);
                    }
                }
            }
        }

        internal static void BroadcastAll(string name, object value)
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.live)
                    {
                        Send(behaviour, name, value, true);
                    }
                }
            }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                List<Behaviour> starting = pendingStarts.ToList();
                pendingStarts.Clear();
                foreach (Behaviour behaviour in starting)
                {
                    if (behaviour.live && !behaviour.started && !behaviour.destroyed)
                    {
                        behaviour.started = true;
                        Send(behaviour, "Start", null, false);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Fail("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine coroutine in coroutines.Where(which).ToList())
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        static void Step(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    coroutine.stack.Clear();
                    coroutine.stack.Push(top);
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        coroutine.done = true;
                        coroutines.Remove(coroutine);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingOn = current;
                coroutine.yieldFrame = Time.frameCount;
                coroutine.yieldedAtEnd = currentPhase == Phase.EndOfFrame;
                WaitForSeconds wait = current as WaitForSeconds;
                coroutine.resumeTime = wait == null ? 0f : Time.time + wait.seconds;
                return;
            }
        }

        static Phase currentPhase = Phase.Update;

        static bool Ready(Coroutine coroutine, Phase phase)
        {
            object waiting = coroutine.waitingOn;
            if (waiting is WaitForEndOfFrame)
            {
                return phase == Phase.EndOfFrame && (!coroutine.yieldedAtEnd || Time.frameCount > coroutine.yieldFrame);
            }
            if (phase != Phase.Update || Time.frameCount <= coroutine.yieldFrame)
            {
                return false;
            }
            if (waiting is WaitForSeconds)
            {
                return Time.time >= coroutine.resumeTime;
            }
            if (waiting is Coroutine other)
            {
                return other.done;
            }
            if (waiting is AsyncOperation operation)
            {
                return operation.isDone;
            }
            return true;
        }

        static void RunCoroutines(Phase phase)
        {
            currentPhase = phase;
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.done)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                    coroutines.Remove(coroutine);
                }
                else if (Ready(coroutine, phase))
                {
                    Step(coroutine);
                }
            }
            currentPhase = Phase.Update;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!obj)
            {
                return;
            }
            if (delay > 0f)
            {
                delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
            else
            {
                pendingDestroys.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = go.transform.Walk(true).Select(t => t.gameObject).ToList();
                foreach (GameObject each in all)
                {
                    foreach (Behaviour behaviour in each.components.OfType<Behaviour>().ToList())
                    {
                        Disable(behaviour);
                    }
                }
                foreach (GameObject each in all)
                {
                    foreach (Component component in each.components.ToList())
                    {
                        Forget(component);
                    }
                    each.destroyed = true;
                    objects.Remove(each);
                }
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.children.Remove(go.transform);
                }
                return;
            }
            Component single = obj as Component;
            if (single != null && !(single is Transform))
            {
                Disable(single as Behaviour);
                Forget(single);
                single.gameObject.components.Remove(single);
                return;
            }
            // Any other Object, a Transform included, is only marked destroyed here, while Unity
            // refuses to destroy a Transform and logs an error instead.
            obj.destroyed = true;
        }

        static void Disable(Behaviour behaviour)
        {
            if (behaviour != null && behaviour.live)
            {
                behaviour.live = false;
                Send(behaviour, "OnDisable", null, false);
            }
        }

        static void Forget(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.awoken && !component.destroyed)
            {
                Send(behaviour, "OnDestroy", null, false);
            }
            component.destroyed = true;
            StopCoroutines(c => c.owner == component);
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> delayed in delayedDestroys.ToList())
            {
                if (Time.time >= delayed.Value)
                {
                    delayedDestroys.Remove(delayed);
                    pendingDestroys.Add(delayed.Key);
                }
            }
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            building++;
            GameObject copy;
            try
            {
                copy = CopyHierarchy(source, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                Refresh(copy);
            }
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            copy.transform.localPositionValue = source.transform.localPositionValue;
            copy.transform.localRotationValue = source.transform.localRotationValue;
            copy.transform.localScaleValue = source.transform.localScaleValue;
            foreach (Component component in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                map[component] = Attach(copy, component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool native = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly)
                    {
                        continue;
                    }
                    bool nativeField = field.DeclaringType.Assembly == typeof(Engine).Assembly;
                    if (!native && !nativeField && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    object value;
                    if (CopyValue(field.GetValue(from), field.FieldType, map, out value))
                    {
                        field.SetValue(to, value);
                    }
                }
            }
        }

        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            // A null field stays null in the copy here, while Unity's serializer fills a null
            // field of a serializable class type with a new instance when it clones.
            if (value == null || type.IsPrimitive || type.IsEnum || value is string)
            {
                return true;
            }
            if (value is Object obj)
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object item;
                    CopyValue(source.GetValue(i), type.GetElementType(), map, out item);
                    array.SetValue(item, i);
                }
                copy = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type itemType = type.GetGenericArguments()[0];
                foreach (object each in (IList)value)
                {
                    object item;
                    CopyValue(each, itemType, map, out item);
                    list.Add(item);
                }
                copy = list;
                return true;
            }
            if (type.IsValueType)
            {
                if (type.IsSerializable)
                {
                    copy = Activator.CreateInstance(type);
                    CopyFields(value, copy, map);
                }
                return true;
            }
            if (type.IsSerializable && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        internal static void EndBuild()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parentTransform == null && !go.destroyed)
                {
                    Refresh(go);
                }
            }
        }

        internal static void Load(string name)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parentTransform == null && !g.keptOnLoad && !g.isPrefab).ToList())
            {
                DestroyNow(go);
            }
            Application.loadedLevelName = name;
            Application.loadedLevel = Host.scenes.IndexOf(name);
            building++;
            try
            {
                if (Host.sceneBuilder != null)
                {
                    Host.sceneBuilder(name);
                }
            }
            finally
            {
                building--;
            }
            EndBuild();
        }

        internal static void Frame(float delta)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = delta;
            Time.scaledDelta = delta * Time.timeScale;
            Time.time += Time.scaledDelta;
            // realtimeSinceStartup advances by the host's delta here rather than by the wall clock
            // as in Unity.
            Time.realtimeSinceStartup += delta;
            RunStarts();
            fixedAccumulator += Time.scaledDelta;
            // No cap like Unity's Time.maximumDeltaTime applies here, so one long frame runs every
            // fixed step its scaled delta covers.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            RunCoroutines(Phase.Update);
            Broadcast("LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            RunDestroys();
            // Only the first queued load runs, at the end of the next frame, and any others queued
            // with it are dropped, while Unity finishes each async load over later frames.
            if (loads.Count > 0)
            {
                AsyncOperation load = loads[0];
                loads.Clear();
                Load(load.sceneName);
                load.isDone = true;
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.Clear();
            pendingStarts.Clear();
            pendingDestroys.Clear();
            delayedDestroys.Clear();
            loads.Clear();
            building = 0;
            fixedAccumulator = 0f;
            inFixedStep = false;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int yieldFrame;
        internal bool yieldedAtEnd;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public bool isDone { get; internal set; }

        public float progress
        {
            // Progress is only 0 or 1 here, while Unity reports partial progress while a load is
            // running.
            get { return isDone ? 1f : 0f; }
        }
    }
}
