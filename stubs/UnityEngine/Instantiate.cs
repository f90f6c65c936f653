// Stand-in for Unity's UnityEngine engine API: Object.Instantiate, cloning a whole hierarchy and remapping its inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static Object Clone(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original is Component component ? component.gameObject : original as GameObject;
            if ((object)sourceRoot == null)
            {
                Object copy = original.ShallowCopy();
                copy.destroyed = false;
                return copy;
            }

            // Original object (GameObject, component or plain serializable instance) -> its clone.
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> clones = new List<Component>();
            GameObject root = CloneTree(sourceRoot, null, map, clones);
            foreach (Component clone in clones)
            {
                RemapFields(clone, map);
            }
            if (root.activeInHierarchy)
            {
                Engine.OnHierarchyActivityChanged(root);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<object, object> map, List<Component> clones)
        {
            GameObject go = new GameObject(source.name);
            go.layer = source.layer;
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if ((object)parent != null)
            {
                go.transform.parentTransform = parent.transform;
                parent.transform.children.Add(go.transform);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)c.ShallowCopy();
                copy.owner = go;
                if (copy is MonoBehaviour mb)
                {
                    mb.awoken = false;
                    mb.started = false;
                }
                copy.OnCloned();
                go.components.Add(copy);
                Engine.Register(copy);
                map[c] = copy;
                clones.Add(copy);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go, map, clones);
            }
            return go;
        }

        // Fields were copied shallowly; point those that lead into the original hierarchy at the clones.
        private static void RemapFields(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Fields))
                {
                    object value = field.GetValue(target);
                    object remapped = Remap(value, map);
                    if (!ReferenceEquals(value, remapped))
                    {
                        field.SetValue(target, remapped);
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (!type.GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(array.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }
                return list;
            }
            // A [Serializable] class of the project's own is copied as Unity's serializer would.
            if (type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
            {
                object copy = memberwiseClone.Invoke(value, null);
                map[value] = copy;
                RemapFields(copy, map);
                return copy;
            }
            return value;
        }
    }
}
