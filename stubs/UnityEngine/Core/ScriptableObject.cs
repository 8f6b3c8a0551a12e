// Stand-in for UnityEngine.ScriptableObject: a data asset object; CreateInstance runs Awake/OnEnable as Unity does.
using System;
using StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.CallPlain(so, "Awake");
            Messages.CallPlain(so, "OnEnable");
            return so;
        }
    }
}
