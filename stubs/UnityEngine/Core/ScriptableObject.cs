// Stand-in for Unity's UnityEngine.ScriptableObject (the engine is not on this machine): data assets,
// made with CreateInstance (Awake and OnEnable run at once) and shared, not copied, by Instantiate.
using System;
using UnityEngine.StandIn;

namespace UnityEngine;

public class ScriptableObject : Object
{
    public ScriptableObject()
    {
        Engine.assets.Add(this);
    }

    public static ScriptableObject CreateInstance(string className)
    {
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type[] types;
            try { types = asm.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
            foreach (var type in types)
                if ((type.Name == className || type.FullName == className) && typeof(ScriptableObject).IsAssignableFrom(type))
                    return CreateInstance(type);
        }
        Debug.LogError($"Instance of {className} couldn't be created because there is no script with that name.");
        return null;
    }

    public static ScriptableObject CreateInstance(Type type)
    {
        var so = (ScriptableObject)Activator.CreateInstance(type, true);
        so.name = "";
        var m = Messages.For(type);
        Engine.Call(so, m.Awake);
        Engine.Call(so, m.OnEnable);
        return so;
    }

    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
}
