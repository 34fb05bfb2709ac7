// Stand-in for the Unity engine (UnityEngine): ScriptableObject, the data asset base class. Not Unity's code.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Serialization.CreateInstance(type);
            Runtime.Send(instance, "Awake");
            Runtime.Send(instance, "OnEnable");
            return instance;
        }
    }
}
