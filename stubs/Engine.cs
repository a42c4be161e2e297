// Stand-in for the Unity engine: objects, components, assets and vectors; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        // Engine objects test as true while they exist, which Base.cs relies on.
        public static implicit operator bool(Object o) => o != null;
    }

    public class Component : Object
    {
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public static class Resources
    {
        // The engine matches asset paths regardless of case.
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var asset) ? asset as T : null;
    }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 operator *(float d, Vector3 v) => new Vector3 { x = d * v.x, y = d * v.y, z = d * v.z };

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3 { x = a.x + b.x, y = a.y + b.y, z = a.z + b.z };

        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Ray
    {
        public Vector3 direction;
    }
}
