// Stand-in for Unity's object cloning and scene/prefab loading: Instantiate copies a hierarchy and its
// serialized fields, and empty engine-typed fields of host-built objects get blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Fields Unity would serialize: public or [SerializeField], not static, readonly, const or [NonSerialized].</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            // Field types go unchecked here, unlike Unity, so a public Dictionary or delegate
            // field counts as serialized and CopyValue hands the clone the original's object,
            // where Unity leaves such a field as the clone's own initializer set it.
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                        list.Add(f);
            return serializedFields[type] = list.ToArray();
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.Copy();
            var map = new Dictionary<Object, Object>();
            bool wasAsset = creatingAsset;
            creatingAsset = false;
            silent++;
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            try
            {
                root = CloneTree(source, map);
                foreach (var pair in map)
                    if (pair.Key is Component)
                        foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                            f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map, copies));
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (parent != null) t.SetParent(parent, false);
                else
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                }
                if (position != null)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
            }
            finally
            {
                silent--;
                creatingAsset = wasAsset;
            }
            RefreshTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            map[source] = go;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                Component clone = c is Transform ? go.AddComponent(c.GetType()) : go.AddOwn(c.GetType());
                if (c is Behaviour b) ((Behaviour)clone).enabled = b.enabled;
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>Objects inside the cloned hierarchy map to their clones; arrays, lists and [Serializable] game classes
        /// are copied deeply; anything else is shared.</summary>
        static object CopyValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> copies)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object clone) ? clone : o;
                case string:
                    return value;
                case Array a when a.Rank == 1:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, copies), i);
                    return array;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, copies));
                return list;
            }
            // A struct is returned as is, so a list or array inside it stays shared with the
            // original, while Unity copies the fields of a serializable struct deeply.
            if (!type.IsClass || (type.Attributes & TypeAttributes.Serializable) == 0 || type.Assembly == typeof(object).Assembly
                || typeof(Delegate).IsAssignableFrom(type))
                return value;
            // One copy is kept per original object, so two fields that hold the same object share
            // one copy in the clone; Unity's serializer, without SerializeReference, gives each
            // field its own copy.
            if (copies.TryGetValue(value, out object copy)) return copy;
            copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            copies[value] = copy;
            foreach (FieldInfo f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map, copies));
            return copy;
        }

        #region Placeholders

        static bool IsEngineObject(Type t) =>
            typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract
            && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);

        /// <summary>Gives every empty engine-typed serialized field declared by game code a blank placeholder (arrays and
        /// lists of engine types become empty); with tree, the whole hierarchy under go.</summary>
        static void FillPlaceholders(GameObject go, bool tree = false)
        {
            // Unity leaves an unassigned object field null; here such a field of a game component
            // gets a new object named after the field, and a component-typed one gets a new child
            // object under the owner.
            foreach (Component owner in go.components.ToArray())
                foreach (FieldInfo f in SerializedFields(owner.GetType()))
                {
                    if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(owner) != null) continue;
                    Type t = f.FieldType;
                    if (t.IsArray && IsEngineObject(t.GetElementType()))
                        f.SetValue(owner, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsEngineObject(t.GetGenericArguments()[0]))
                        f.SetValue(owner, Activator.CreateInstance(t));
                    else if (IsEngineObject(t))
                        f.SetValue(owner, Placeholder(t, f.Name, owner));
                }
            if (tree)
                foreach (Transform child in go.transform.children.ToArray()) FillPlaceholders(child.gameObject, true);
        }

        static object Placeholder(Type type, string name, Component owner)
        {
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return type == typeof(GameObject) ? go : go.AddComponent(type);
        }

        #endregion
    }
}
