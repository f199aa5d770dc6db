// Stand-in for the Unity engine: objects, components and coroutines, run at once with no frames.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            var copy = (T)((Object)original).MemberwiseClone();
            // Only list fields are recopied; Unity clones every serialized field.
            foreach (FieldInfo field in typeof(T).GetFields())
                if (field.GetValue(copy) is IList list) field.SetValue(copy, Activator.CreateInstance(field.FieldType, list));
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new();
    }

    public class MonoBehaviour : Object
    {
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
                if (routine.Current is IEnumerator inner) StartCoroutine(inner);
        }
    }

    public class GameObject : Object
    {
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new();
            // Unity calls Awake of any access; this calls only non-public ones.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }
}
