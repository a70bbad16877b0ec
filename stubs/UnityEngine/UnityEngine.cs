// A stand-in for the Unity engine, not Unity: only the members that PhotoSortController calls,
// plus GameObject.AddComponent<T>(), the way a scene puts a component on an object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour
    {
    }

    public class GameObject
    {
        readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Prints to standard output, unlike Unity, which logs to its console.
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}
