// The host's scene-building helpers: make objects and set the fields the editor would have set.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        /// <summary>
        /// Index of Unity's built-in Ignore Raycast layer. Crates and the level pickup are put on
        /// it, and the Solid mask leaves it out.
        /// </summary>
        public const int IgnoreRaycast = 2;
        /// <summary>
        /// Layer index that levels give their ground object, so that GroundOnly selects the ground
        /// and nothing else.
        /// </summary>
        public const int Ground = 8;

        // Layer masks the editor would have set: everything, everything but the Ignore Raycast layer,
        // and the ground only.
        public static readonly LayerMask Everything = -1;
        /// <summary>
        /// 1 &lt;&lt; 2 is 4, and ~4 sets every bit except bit 2, so this mask hits every layer
        /// except Ignore Raycast.
        /// </summary>
        public static readonly LayerMask Solid = ~(1 << IgnoreRaycast);
        /// <summary>
        /// 1 &lt;&lt; 8 is 256, so only bit 8, the ground layer, is set.
        /// </summary>
        public static readonly LayerMask GroundOnly = 1 << Ground;

        /// <summary>
        /// Coordinates are local to the parent when one is given, and world coordinates otherwise.
        /// The position is always written, so the default is the origin.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
        {
            GameObject gameObject = new GameObject(name);
            if (parent != null)
            {
                // Passing false keeps the local transform, so the position set on the next line is
                // taken relative to the parent.
                gameObject.transform.SetParent(parent.transform, false);
            }
            gameObject.transform.localPosition = new Vector3(x, y, z);
            return gameObject;
        }

        /// <summary>
        /// Returns the same object so the call can wrap Obj inline.
        /// </summary>
        public static GameObject Inactive(GameObject gameObject)
        {
            gameObject.SetActive(false);
            return gameObject;
        }

        /// <summary>
        /// Reuses an existing component of type T instead of adding a second one, so calling it
        /// again configures the same component and returns it.
        /// </summary>
        public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            Set(component, fields);
            return component;
        }

        /// <summary>Sets fields by name, in pairs: name, value.</summary>
        public static void Set(object target, params object[] fields)
        {
            // The array must hold name/value pairs. For example, ("speed", 8f, "power", 250f) sets
            // two members.
            for (int i = 0; i < fields.Length; i += 2)
            {
                string name = (string)fields[i];
                // A field wins over a property of the same name. Properties are looked up only
                // when no field matches.
                FieldInfo field = Field(target.GetType(), name);
                PropertyInfo property = field == null ? target.GetType().GetProperty(name) : null;
                if (field == null && property == null)
                {
                    // An unknown name throws, so a misspelt name fails while the object is being
                    // built.
                    throw new MissingFieldException(target.GetType().Name, name);
                }
                if (field != null)
                {
                    field.SetValue(target, Convert(fields[i + 1], field.FieldType));
                }
                else
                {
                    property.SetValue(target, Convert(fields[i + 1], property.PropertyType));
                }
            }
        }

        /// <summary>
        /// Walks from the most derived type down the base chain with DeclaredOnly, because a
        /// NonPublic lookup does not return private fields declared on base classes. The first
        /// match found wins.
        /// </summary>
        static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }

        // Arrays of components are given as GameObjects or components and are converted to the field's
        // element type.
        static object Convert(object value, Type type)
        {
            // Null, and values already of the target type (floats, enums, components, LayerMasks),
            // pass through unchanged.
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            // For example, a GameObject[] given for a component-array field becomes a new array of
            // that element type, with each item converted by this same method.
            if (type.IsArray && value is Array source)
            {
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    array.SetValue(Convert(source.GetValue(i), type.GetElementType()), i);
                }
                return array;
            }
            if (typeof(Component).IsAssignableFrom(type) && value is GameObject gameObject)
            {
                // Returns the first component on the object that fits the field's type, or null
                // when there is none. For example, passing root for "audioSource" yields root's
                // AudioSource.
                return gameObject.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
            }
            // Anything left goes through ChangeType, which throws for values it cannot convert.
            return System.Convert.ChangeType(value, type);
        }

        public static MeshRenderer Mesh(GameObject gameObject)
        {
            // Always adds a renderer instead of going through Add, so no fields are set. Callers
            // use the returned renderer to change its material or enabled flag.
            return gameObject.AddComponent<MeshRenderer>();
        }

        /// <summary>A silent placeholder clip.</summary>
        public static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }
    }
}
