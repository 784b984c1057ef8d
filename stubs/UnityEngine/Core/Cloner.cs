// Stand-in for the copying Unity's Object.Instantiate does: a GameObject is cloned with its children and
// components; each component's serialized fields are copied by value (the game's classes: public or
// [SerializeField] fields, not [NonSerialized]/readonly, of types Unity serializes; the stand-ins' own classes:
// all their instance fields), walking the class hierarchy; [Serializable] classes, lists and arrays are copied
// deeply; references to objects inside the cloned hierarchy point at the clones (also inside lists, arrays,
// nested classes and, for stand-ins, delegate targets). Awake/OnEnable run after everything is copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        private static readonly object s_Skip = new object();
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_StructNeedsWalk = new Dictionary<Type, bool>();

        private sealed class Context
        {
            public readonly Dictionary<Object, Object> Map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            public readonly List<KeyValuePair<Component, Component>> Components = new List<KeyValuePair<Component, Component>>();

            public Object Remap(Object o)
            {
                Object mapped;
                return Map.TryGetValue(o, out mapped) ? mapped : o;
            }
        }

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject || original is Component)
            {
                return CloneGameObject(original, parent, worldSpace, hasPose, position, rotation);
            }
            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                ScriptableObject copy = ScriptableObject.CreateRaw(so.GetType());
                Context ctx = new Context();
                ctx.Map[so] = copy;
                CopyFields(so, copy, ctx, 0);
                copy.name = so.name + "(Clone)";
                copy.SendCreateMessages();
                return copy;
            }
            // Plain assets (sprites, materials, ...): a member-wise copy with its own identity.
            Object asset = original.CloneRaw();
            asset.name = original.name + "(Clone)";
            return asset;
        }

        private static Object CloneGameObject(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 position, Quaternion rotation)
        {
            GameObject sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            if (!ReferenceEquals(parent, null) && !Object.Alive(parent))
            {
                parent = null;
            }
            Context ctx = new Context();
            GameObject clone = BuildClone(sourceRoot, ctx);
            clone.name = sourceRoot.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in ctx.Components)
            {
                CopyFields(pair.Key, pair.Value, ctx, 0);
            }

            Transform source = sourceRoot.m_Transform;
            Transform t = clone.m_Transform;
            t.LinkTo(parent);
            if (hasPose)
            {
                t.rotation = rotation;
                t.position = position;
            }
            else if (parent == null || worldSpace)
            {
                t.rotation = source.rotation;
                t.position = source.position;
                if (parent != null)
                {
                    t.m_LocalScale = Transform.Divide(source.lossyScale, parent.lossyScale);
                }
            }
            clone.UpdateActivation();
            return original is GameObject ? clone : ctx.Remap(original);
        }

        /// <summary>Creates the clone objects, transforms and components (no messages yet), mapped from the originals.</summary>
        private static GameObject BuildClone(GameObject source, Context ctx)
        {
            GameObject g = new GameObject(source.name, source.m_Transform.GetType(), source.m_ActiveSelf);
            g.tag = source.tag;
            g.layer = source.layer;
            ctx.Map[source] = g;
            ctx.Map[source.m_Transform] = g.m_Transform;
            g.m_Transform.CopyPoseFrom(source.m_Transform);
            foreach (Component c in source.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed || c.m_Dying)
                {
                    continue;
                }
                Component copy = g.AddComponentRaw(c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                ctx.Map[c] = copy;
                ctx.Components.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject == null || child.m_GameObject.m_Dying)
                {
                    continue;
                }
                GameObject childClone = BuildClone(child.m_GameObject, ctx);
                childClone.m_Transform.LinkTo(g.m_Transform);
            }
            return g;
        }

        // ---- field copying ----

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || typeof(Transform).IsAssignableFrom(t);
        }

        /// <summary>The fields Instantiate copies for a type, base classes included.</summary>
        private static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == s_EngineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (standIn)
                    {
                        list.Add(f);
                        continue;
                    }
                    // A field Unity copies through [SerializeReference] is left out here when it
                    // is private without [SerializeField], or typed as an interface or abstract
                    // class; Unity copies such fields and keeps the runtime type of each instance.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType, 0))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        private static bool IsSystemType(Type t)
        {
            string ns = t.Namespace;
            return ns != null && (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal));
        }

        /// <summary>A class Instantiate copies member by member (Unity's [Serializable] classes, and the stand-ins' data classes).</summary>
        private static bool IsCopiedClass(Type t)
        {
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t) || IsSystemType(t))
            {
                return false;
            }
            return t.Assembly == s_EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>Whether Unity would serialize a field of this type (game classes' rule).</summary>
        private static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (depth == 0 && t.IsArray && t.GetArrayRank() == 1)
            {
                return IsSerializableType(t.GetElementType(), 1);
            }
            if (depth == 0 && IsList(t))
            {
                return IsSerializableType(t.GetGenericArguments()[0], 1);
            }
            if (t.IsValueType)
            {
                return !IsSystemType(t) && (t.Assembly == s_EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false));
            }
            return IsCopiedClass(t);
        }

        private static bool StructNeedsWalk(Type t)
        {
            bool needs;
            if (s_StructNeedsWalk.TryGetValue(t, out needs))
            {
                return needs;
            }
            s_StructNeedsWalk[t] = false;
            foreach (FieldInfo f in FieldsOf(t))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum)
                {
                    continue;
                }
                if (ft.IsValueType && !StructNeedsWalk(ft))
                {
                    continue;
                }
                if (ft == typeof(string))
                {
                    continue;
                }
                needs = true;
                break;
            }
            s_StructNeedsWalk[t] = needs;
            return needs;
        }

        private static void CopyFields(object source, object target, Context ctx, int depth)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType()))
            {
                try
                {
                    object value = CopyValue(f.GetValue(source), ctx, depth);
                    if (!ReferenceEquals(value, s_Skip))
                    {
                        f.SetValue(target, value);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Instantiate: couldn't copy " + f.DeclaringType.Name + "." + f.Name + ": " + e.Message);
                }
            }
        }

        /// <summary>The copy of a field's value, or s_Skip to leave the clone's own (initial) value.</summary>
        private static object CopyValue(object value, Context ctx, int depth)
        {
            // A null list, array or [Serializable] class in a game class's field stays null in
            // this clone. Unity's serializer cannot hold null for these, so its clone gets an
            // empty list or array or a default instance instead.
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                return ctx.Remap(unityObject);
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return value;
            }
            Delegate d = value as Delegate;
            if (d != null)
            {
                return RemapDelegate(d, ctx);
            }
            if (depth >= MaxDepth)
            {
                return s_Skip;
            }
            if (t.IsArray)
            {
                Array source = (Array)value;
                if (source.Rank != 1)
                {
                    return s_Skip;
                }
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object element = source.GetValue(i);
                    object copied = CopyValue(element, ctx, depth + 1);
                    copy.SetValue(ReferenceEquals(copied, s_Skip) ? element : copied, i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t, source.Count);
                foreach (object element in source)
                {
                    object copied = CopyValue(element, ctx, depth + 1);
                    copy.Add(ReferenceEquals(copied, s_Skip) ? element : copied);
                }
                return copy;
            }
            if (t.IsValueType)
            {
                // `value` is already a boxed copy of the struct; only fields that hold references need work.
                if (StructNeedsWalk(t))
                {
                    CopyFields(value, value, ctx, depth + 1);
                }
                return value;
            }
            if (!IsCopiedClass(t))
            {
                return s_Skip;
            }
            // The copy takes the value's runtime type. Outside [SerializeReference], Unity copies
            // such a field by its declared type, so a derived instance comes back as the base
            // class.
            object instance = NewInstance(t);
            CopyFields(value, instance, ctx, depth + 1);
            return instance;
        }

        private static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        /// <summary>A delegate whose target is an object of the cloned hierarchy is pointed at that object's clone.</summary>
        private static Delegate RemapDelegate(Delegate d, Context ctx)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate copy = part;
                Object target = part.Target as Object;
                Object mapped;
                if (!ReferenceEquals(target, null) && ctx.Map.TryGetValue(target, out mapped))
                {
                    copy = Delegate.CreateDelegate(part.GetType(), mapped, part.Method, false) ?? part;
                }
                result = Delegate.Combine(result, copy);
            }
            return result;
        }
    }
}
