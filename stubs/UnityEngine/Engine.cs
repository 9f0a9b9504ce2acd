// Stand-in for the Unity engine's player loop (UnityEngine internals, not Unity API): the objects of the
// scene, the messages Awake/OnEnable/Start/Update/LateUpdate/OnGUI/OnDisable/OnDestroy found by
// reflection (private or public, most-derived first), SendMessage, coroutines, Destroy at the
// end of the frame, and Instantiate's copying. Host.cs drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static List<GameObject> s_Objects = new List<GameObject>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();
        internal static bool s_InStep;
        static bool s_InEndOfFrame;
        static float s_FixedTime;

        class PendingDestroy
        {
            public Object m_Object;
            public float m_Time; // < 0: at the end of the frame
        }

        // Objects ------------------------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        /// <summary>Every live GameObject (scene objects and prefabs), as a copy safe to iterate.</summary>
        internal static GameObject[] Objects()
        {
            List<GameObject> live = new List<GameObject>(s_Objects.Count);
            foreach (GameObject go in s_Objects)
            {
                if (!go.m_Destroyed) live.Add(go);
            }
            return live.ToArray();
        }

        /// <summary>The object and all its parents are set active (prefabs included).</summary>
        internal static bool ActiveChain(GameObject go)
        {
            if (go.m_Destroyed) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.m_ActiveSelf) return false;
            }
            return true;
        }

        internal static GameObject GameObjectOf(Object o)
        {
            GameObject go = o as GameObject;
            if ((object)go != null) return go;
            Component c = o as Component;
            return (object)c == null ? null : c.m_GameObject;
        }

        internal static T[] Cast<T>(Component[] components)
        {
            T[] result = new T[components.Length];
            for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
            return result;
        }

        /// <summary>The object and its descendants, parents first.</summary>
        static void CollectAll(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_Children) CollectAll(child.gameObject, list);
        }

        // Awake / OnEnable / OnDisable ---------------------------------------------------------

        /// <summary>Brings a component's messages up to date with its object's state: Awake when the object
        /// is first active in the scene, OnEnable/OnDisable as it becomes live or not, and stopping its
        /// coroutines when the object goes inactive.</summary>
        internal static void Refresh(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null || mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            if (go.activeInHierarchy && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            bool active = go.activeInHierarchy && !mb.m_Destroyed;
            bool live = active && mb.m_Enabled && mb.m_Awoken;
            if (live && !mb.m_Live)
            {
                mb.m_Live = true;
                CallMessage(mb, "OnEnable");
            }
            else if (!live && mb.m_Live)
            {
                mb.m_Live = false;
                CallMessage(mb, "OnDisable");
            }
            if (!go.activeInHierarchy) mb.StopAllCoroutines();
        }

        internal static void RefreshTree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            CollectAll(root, list);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.m_Components.ToArray()) Refresh(c);
            }
        }

        // Messages -----------------------------------------------------------------------------

        static Dictionary<Type, Dictionary<string, List<MethodInfo[]>>> s_Methods = new Dictionary<Type, Dictionary<string, List<MethodInfo[]>>>();

        /// <summary>The methods of that name, grouped by class from the most derived up to the script's base.</summary>
        static List<MethodInfo[]> MethodsNamed(Type type, string name)
        {
            Dictionary<string, List<MethodInfo[]>> byName;
            if (!s_Methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, List<MethodInfo[]>>();
                s_Methods[type] = byName;
            }
            List<MethodInfo[]> levels;
            if (!byName.TryGetValue(name, out levels))
            {
                levels = new List<MethodInfo[]>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    List<MethodInfo> found = new List<MethodInfo>();
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) found.Add(m);
                    }
                    if (found.Count > 0) levels.Add(found.ToArray());
                }
                byName[name] = levels;
            }
            return levels;
        }

        static bool Accepts(Type paramType, object value)
        {
            if (value == null) return !paramType.IsValueType || Nullable.GetUnderlyingType(paramType) != null;
            return paramType.IsInstanceOfType(value);
        }

        static bool Converts(Type paramType, object value)
        {
            return value is IConvertible && (paramType.IsPrimitive || paramType.IsEnum) && !(value is string);
        }

        /// <summary>The method that a message with (or without) a value calls: the most derived one whose
        /// parameter takes the value, else one without parameters.</summary>
        static MethodInfo FindMethod(Type type, string name, object value, bool hasValue, out object[] args)
        {
            args = null;
            foreach (MethodInfo[] level in MethodsNamed(type, name))
            {
                if (hasValue)
                {
                    foreach (MethodInfo m in level)
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1 && Accepts(ps[0].ParameterType, value)) { args = new object[] { value }; return m; }
                    }
                    foreach (MethodInfo m in level)
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1 && Converts(ps[0].ParameterType, value))
                        {
                            Type pt = ps[0].ParameterType;
                            object converted = pt.IsEnum ? Enum.ToObject(pt, Convert.ToInt64(value)) : Convert.ChangeType(value, pt);
                            args = new object[] { converted };
                            return m;
                        }
                    }
                }
                foreach (MethodInfo m in level)
                {
                    if (m.GetParameters().Length == 0) { args = new object[0]; return m; }
                }
            }
            return null;
        }

        static void Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException != null ? e.InnerException : e);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null) StartCoroutine(target, routine, m.Name);
        }

        /// <summary>Calls a message without arguments (Awake, Update, ...) if the script has it.</summary>
        internal static void CallMessage(MonoBehaviour target, string name)
        {
            object[] args;
            MethodInfo m = FindMethod(target.GetType(), name, null, false, out args);
            if (m != null) Invoke(target, m, args);
        }

        /// <summary>SendMessage: calls the method on every script of an active object (disabled scripts too).</summary>
        internal static bool SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb == null || mb.m_Destroyed) continue;
                    object[] args;
                    MethodInfo m = FindMethod(mb.GetType(), name, value, hasValue, out args);
                    if (m == null) continue;
                    received = true;
                    Invoke(mb, m, args);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver) NoReceiver(go, name);
            return received;
        }

        internal static void NoReceiver(GameObject go, string name)
        {
            Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        /// <summary>Sends a message to every live script of the scene (e.g. OnLevelWasLoaded).</summary>
        internal static void SendToAll(string name, object value)
        {
            foreach (GameObject go in Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb == null || !mb.m_Live) continue;
                    object[] args;
                    MethodInfo m = FindMethod(mb.GetType(), name, value, true, out args);
                    if (m != null) Invoke(mb, m, args);
                }
            }
        }

        // Coroutines ---------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_MethodName = methodName != null ? methodName : MethodNameOf(routine);
            owner.m_Coroutines.Add(c);
            Advance(c);
            if (!c.m_Finished) s_Coroutines.Add(c);
            return c;
        }

        /// <summary>The iterator method's name, from the compiler's class name "&lt;Name&gt;d__N".</summary>
        static string MethodNameOf(IEnumerator routine)
        {
            string typeName = routine.GetType().Name;
            int open = typeName.IndexOf('<');
            int close = typeName.IndexOf('>');
            return open >= 0 && close > open ? typeName.Substring(open + 1, close - open - 1) : typeName;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.m_Finished = true;
            c.m_Owner.m_Coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            c.m_ResumeTime = -1.0f;
            c.m_EndOfFrame = -1;
            c.m_WaitFor = null;
            c.m_WaitWWW = null;
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.m_Finished) return;
            if (!more)
            {
                StopCoroutine(c);
                ResumeWaiters(c);
                return;
            }
            object y = c.m_Routine.Current;
            c.m_ResumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds) c.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
            else if (y is WaitForEndOfFrame) c.m_EndOfFrame = s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            else if (y is Coroutine) c.m_WaitFor = (Coroutine)y;
            else if (y is IEnumerator) c.m_WaitFor = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
            else if (y is WWW) c.m_WaitWWW = (WWW)y;
        }

        /// <summary>A coroutine waiting for one that has just finished goes on at once (in the same frame).</summary>
        static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_WaitFor == finished && !c.m_Finished && !c.m_Owner.m_Destroyed && c.m_Owner.m_GameObject.activeInHierarchy) Advance(c);
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (endOfFrame) return c.m_EndOfFrame >= 0 && c.m_EndOfFrame <= Time.frameCount;
            if (c.m_EndOfFrame >= 0) return false;
            if (c.m_WaitFor != null) return c.m_WaitFor.m_Finished;
            if (c.m_WaitWWW != null) return c.m_WaitWWW.isDone;
            if (Time.frameCount < c.m_ResumeFrame) return false;
            return c.m_ResumeTime < 0.0f || Time.time >= c.m_ResumeTime;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_InEndOfFrame = endOfFrame;
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Finished) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy)
                {
                    StopCoroutine(c);
                    continue;
                }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            s_Coroutines.RemoveAll(delegate (Coroutine c) { return c.m_Finished; });
            s_InEndOfFrame = false;
        }

        // The frame ----------------------------------------------------------------------------

        /// <summary>Calls a per-frame message on every live, started script of an active object.</summary>
        static void CallAll(string message)
        {
            foreach (GameObject go in Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.m_Live && mb.m_Started && !mb.m_Destroyed) CallMessage(mb, message);
                }
            }
        }

        /// <summary>Start, once, for every live script that has not had it (before its first Update).</summary>
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (GameObject go in Objects())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if ((object)mb == null || !mb.m_Live || mb.m_Started || mb.m_Destroyed) continue;
                        mb.m_Started = true;
                        any = true;
                        CallMessage(mb, "Start");
                    }
                }
                if (!any) break;
            }
        }

        internal static void Step(float deltaTime)
        {
            s_InStep = true;
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            RunStarts();
            s_FixedTime += Time.deltaTime;
            int fixedSteps = 0;
            while (s_FixedTime >= Time.fixedDeltaTime && fixedSteps < 50)
            {
                s_FixedTime -= Time.fixedDeltaTime;
                fixedSteps++;
                Time.s_InFixedUpdate = true;
                CallAll("FixedUpdate");
                Physics.MoveBodies();
                Physics.SendTriggerMessages();
                Time.s_InFixedUpdate = false;
            }
            CallAll("Update");
            RunCoroutines(false);
            CallAll("LateUpdate");
            CallAll("OnGUI");
            RunCoroutines(true);
            ProcessDestroys();
            s_InStep = false;
            Application.RaisePendingLevel();
        }

        // Destroy ------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            GameObject go = GameObjectOf(obj);
            if ((object)go != null && go.transform.root.gameObject.m_IsPrefab)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss. (" + obj.name + ")");
                return;
            }
            PendingDestroy p = new PendingDestroy();
            p.m_Object = obj;
            p.m_Time = t > 0.0f ? Time.time + t : -1.0f;
            s_PendingDestroys.Add(p);
        }

        static void ProcessDestroys()
        {
            foreach (PendingDestroy p in s_PendingDestroys.ToArray())
            {
                if (p.m_Time >= 0.0f && Time.time < p.m_Time) continue;
                s_PendingDestroys.Remove(p);
                DestroyNow(p.m_Object);
            }
            s_Objects.RemoveAll(delegate (GameObject go) { return go.m_Destroyed; });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if ((object)go != null) { DestroyGameObject(go); return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            Component c = obj as Component;
            if ((object)c != null)
            {
                DisableAndDestroy(c);
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DisableAndDestroy(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null) return;
            if (mb.m_Live)
            {
                mb.m_Live = false;
                CallMessage(mb, "OnDisable");
            }
            if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
            mb.StopAllCoroutines();
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            CollectAll(root, list);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.m_Components.ToArray()) DisableAndDestroy(c);
            }
            Transform parent = root.transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(root.transform);
                root.transform.m_Parent = null;
            }
            foreach (GameObject go in list)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
        }

        /// <summary>Destroys every root object of the scene (all of them, or those not kept across loads).</summary>
        internal static void DestroyScene(bool everything)
        {
            foreach (GameObject go in Objects())
            {
                if (go.m_Destroyed || go.transform.parent != null) continue;
                if (!everything && (go.m_DontDestroyOnLoad || go.m_IsPrefab)) continue;
                DestroyGameObject(go);
            }
            s_PendingDestroys.RemoveAll(delegate (PendingDestroy p) { return p.m_Object.m_Destroyed; });
            s_Objects.RemoveAll(delegate (GameObject go) { return go.m_Destroyed; });
            s_Coroutines.RemoveAll(delegate (Coroutine c) { return c.m_Finished; });
        }

        internal static void ResetAll()
        {
            DestroyScene(true);
            s_PendingDestroys.Clear();
            s_Coroutines.Clear();
            s_FixedTime = 0.0f;
        }

        // Instantiate --------------------------------------------------------------------------

        /// <summary>Instantiate: copies the object (a GameObject with its children and components), copying
        /// serialized fields into new instances; references into the copied hierarchy point to the copies.</summary>
        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = GameObjectOf(original);
            if ((object)srcRoot == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            List<GameObject> sources = new List<GameObject>();
            CollectAll(srcRoot, sources);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<Component[]> pairs = new List<Component[]>();
            GameObject cloneRoot = null;
            foreach (GameObject src in sources)
            {
                GameObject clone = new GameObject(src.name);
                if (cloneRoot == null)
                {
                    cloneRoot = clone;
                    clone.m_ActiveSelf = false; // no messages until the copy is complete
                    clone.name = src.name + "(Clone)";
                }
                else
                {
                    clone.m_ActiveSelf = src.m_ActiveSelf;
                    Transform cloneParent = (Transform)map[src.transform.m_Parent];
                    clone.transform.m_Parent = cloneParent;
                    cloneParent.m_Children.Add(clone.transform);
                }
                clone.tag = src.tag;
                clone.layer = src.layer;
                map[src] = clone;
                map[src.transform] = clone.transform;
                clone.transform.m_LocalPosition = src.transform.m_LocalPosition;
                clone.transform.m_LocalRotation = src.transform.m_LocalRotation;
                clone.transform.m_LocalScale = src.transform.m_LocalScale;
                foreach (Component c in src.m_Components)
                {
                    if (c is Transform || c.m_Destroyed) continue;
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.m_GameObject = clone;
                    clone.m_Components.Add(cc);
                    map[c] = cc;
                    pairs.Add(new Component[] { c, cc });
                }
            }
            foreach (Component[] pair in pairs)
            {
                Behaviour b = pair[0] as Behaviour;
                if ((object)b != null) ((Behaviour)pair[1]).m_Enabled = b.m_Enabled;
                CopyFields(pair[0], pair[1], map, 0);
            }
            if (placed)
            {
                cloneRoot.transform.m_LocalPosition = position;
                cloneRoot.transform.m_LocalRotation = rotation;
            }
            else
            {
                cloneRoot.transform.m_LocalPosition = srcRoot.transform.position;
                cloneRoot.transform.m_LocalRotation = srcRoot.transform.rotation;
            }
            cloneRoot.m_ActiveSelf = srcRoot.m_ActiveSelf;
            RefreshTree(cloneRoot);
            return map[original];
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity would serialize: public or [SerializeField], of a serializable type.
        /// The engine's own components (Renderer, BoxCollider, ...) copy all their state fields.</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool ours = t.Assembly == typeof(Engine).Assembly && t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!ours && !f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t) == false;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || t == typeof(string)) return v;
            Array a = v as Array;
            if (a != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            IList list = v as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth >= 7) return null;
            object instance;
            try
            {
                instance = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                instance = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(v, instance, map, depth + 1);
            return instance;
        }
    }
}
