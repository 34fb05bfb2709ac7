// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy of a GameObject hierarchy
// (serialized fields copied, references inside the copy pointed at the copies). Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;

            // Awake/OnEnable wait until the whole copy is made and filled.
            Runtime.BeginDefer();
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component component && !(component is Transform))
                    {
                        CopyFields(component, pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";

                Transform transform = copy.transform;
                Vector3 worldPosition = source.transform.position;
                Quaternion worldRotation = source.transform.rotation;
                transform.SetParentRaw(parent);
                if (position.HasValue)
                {
                    transform.position = position.Value;
                    transform.rotation = rotation.Value;
                }
                else if (parent == null || worldSpace)
                {
                    transform.position = worldPosition;
                    transform.rotation = worldRotation;
                }
            }
            finally
            {
                Runtime.EndDefer(CopiedComponents(map));
            }
            return original is GameObject ? copy : map[original];
        }

        // The copy's components in creation order (the copy's GameObjects are made in hierarchy order).
        private static List<Component> CopiedComponents(Dictionary<Object, Object> map)
        {
            var components = new List<Component>();
            foreach (Object copy in map.Values)
            {
                if (copy is GameObject go)
                {
                    components.AddRange(go.m_Components);
                }
            }
            return components;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveRaw(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;

            foreach (Component component in source.m_Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component added = copy.AddComponentRaw(component.GetType());
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)added).SetEnabledRaw(behaviour.enabled);
                }
                map[component] = added;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in Serialization.Fields(source.GetType()))
            {
                field.SetValue(target, CloneValue(field.GetValue(source), field.FieldType, map, 0));
            }
        }

        private static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null here; when copying, Unity fills null fields of plain serializable
            // classes with new instances.
            if (value == null)
            {
                return null;
            }
            if (value is Object reference)
            {
                return map.TryGetValue(reference, out Object copy) ? copy : reference;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return value;
            }
            Type element = Serialization.ElementType(type);
            if (element != null)
            {
                var items = (IList)value;
                IList result = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = CloneValue(items[i], element, map, depth);
                    if (type.IsArray)
                    {
                        result[i] = item;
                    }
                    else
                    {
                        result.Add(item);
                    }
                }
                return result;
            }
            if (type.IsValueType)
            {
                // A struct is copied as it is, so references inside it keep pointing at the
                // original's objects; Unity remaps them into the copy.
                return value;
            }
            if (depth >= Serialization.MaxDepth)
            {
                return null;
            }
            object instance = Serialization.CreateInstance(type);
            foreach (FieldInfo field in Serialization.Fields(type))
            {
                field.SetValue(instance, CloneValue(field.GetValue(value), field.FieldType, map, depth + 1));
            }
            return instance;
        }
    }
}
