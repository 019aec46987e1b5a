/*
 * Stand-in for the Unity engine: the frame loop, coroutines, destruction, cloning and serialized
 * defaults, plus the engine's small static services (Time, Input, Cursor, Debug, Random, Mathf) and
 * attributes. Engine is the stand-in's own entry: Step runs one frame, Reset starts a clean world,
 * RegisterAsset makes an object an asset that Resources.Load finds by its path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;

        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            SceneManager.Reset();
            Resources.assets.Clear();
            Input.mousePosition = Vector3.zero;
            Input.mouseButtonsDown.Clear();
            Input.axes.Clear();
            Cursor.visible = true;
            Time.time = Time.deltaTime = 0;
            frame = 0;
        }

        public static void RegisterAsset(string path, Object asset)
        {
            (asset as GameObject)?.MoveToScene(null);
            Resources.assets[path] = asset;
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frame++;
            foreach (var behaviour in LiveBehaviours().Where(b => !b.started))
            {
                if (!Live(behaviour)) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in LiveBehaviours().Where(b => b.started))
            {
                if (Live(behaviour)) Send(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null) coroutines.Remove(coroutine);
                else if (coroutines.Contains(coroutine) && coroutine.frame != frame && Time.time >= coroutine.resumeAt - 1e-4f) Advance(coroutine);
            }
            SceneManager.CarryOutLoads();
            foreach (var obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
            Input.mouseButtonsDown.Clear();
        }

        private static bool Live(MonoBehaviour b) =>
            b.enabled && !b.destroyed && b.gameObject.sceneData != null && b.gameObject.activeInHierarchy;

        private static List<MonoBehaviour> LiveBehaviours() =>
            objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(Live).ToList();

        internal static bool Send(MonoBehaviour target, string name, object value = null)
        {
            var key = (target.GetType(), name);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                messages[key] = method;
            }
            if (method == null) return false;
            var arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return true;
        }

        internal static void Advance(Coroutine coroutine)
        {
            coroutine.resumeAt = 0;
            while (coroutine.stack.Count > 0)
            {
                var top = coroutine.stack.Peek();
                if (!top.MoveNext())
                {
                    coroutine.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                // Only WaitForSeconds sets a wait. Any other yielded value, such as null,
                // WaitForEndOfFrame or WaitForFixedUpdate, leaves resumeAt at 0, so the coroutine
                // goes on in a later Step. Unity instead resumes WaitForEndOfFrame at the end of
                // the same frame and WaitForFixedUpdate after the physics step.
                if (top.Current is WaitForSeconds wait) coroutine.resumeAt = Time.time + wait.seconds;
                return;
            }
            coroutines.Remove(coroutine);
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToArray()) DestroyNow(child.gameObject);
                gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
                foreach (var component in gameObject.components) component.destroyed = true;
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        // The fields Unity's serializer keeps: public or [SerializeField], not static, readonly or [NonSerialized].
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsNotSerialized) yield return field;
                }
            }
        }

        private static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && (type.Attributes & TypeAttributes.Serializable) != 0
            && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);

        internal static void FillDefaults(object target, int depth)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null) continue;
                var type = field.FieldType;
                object value = null;
                if (type == typeof(string)) value = string.Empty;
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (depth < 7 && IsSerializableClass(type))
                {
                    value = Activator.CreateInstance(type, true);
                    FillDefaults(value, depth + 1);
                }
                if (value != null) field.SetValue(target, value);
            }
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(root, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
            {
                foreach (var field in SerializedFields(pair.Key.GetType())) field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), map));
            }
            clone.name = root.name + "(Clone)";
            if (position != null)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation;
            }
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name) { layer = from.layer, tag = from.tag };
            to.SetActive(from.activeSelf);
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.SetParent(parent);
            to.transform.localPosition = parent == null ? from.transform.position : from.transform.localPosition;
            to.transform.localRotation = parent == null ? from.transform.rotation : from.transform.localRotation;
            to.transform.localScale = from.transform.localScale;
            foreach (var component in from.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = to;
                to.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in from.transform.children.ToArray()) CloneTree(child.gameObject, to.transform, map);
            return to;
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object obj: return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _: return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                    return arrayCopy;
            }
            var type = value.GetType();
            // A value whose type is not a [Serializable] class, such as a Dictionary in a public
            // field, is handed over as the same reference, so original and clone share it. Unity
            // doesn't serialize such a field, and its clone keeps the value its own constructor
            // gave.
            if (type.IsValueType || !IsSerializableClass(type)) return value;
            var copy = Activator.CreateInstance(type, true);
            if (value is IList list)
            {
                foreach (var element in list) ((IList)copy).Add(Copy(element, map));
            }
            else
            {
                foreach (var field in SerializedFields(type)) field.SetValue(copy, Copy(field.GetValue(value), map));
            }
            return copy;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        // Set by the caller for the frame, as the player's mouse and keys would.
        public static Vector3 mousePosition;
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetMouseButtonDown(int button) => mouseButtonsDown.Contains(button);
        /// <summary>
        /// An axis the caller hasn't put in axes reads 0, unlike Unity, which throws for an axis
        /// not set up in the Input Manager. Values come back exactly as set, with none of Unity's
        /// smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>
        /// NextDouble never gives 1, unlike Unity's Random.value, whose range includes 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do point = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
                while (point.sqrMagnitude > 1);
                return point;
            }
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextArea : Attribute
    {
        public TextArea(int minLines, int maxLines) { }
    }
}
