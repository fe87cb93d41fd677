/*
 * Keeps key/value save data in memory and stores it as a single JSON string field. BeforeWriting
 * must run before the Save is serialized, and AfterReading after it is deserialized, because the
 * dictionary is NonSerialized and only data survives. The JSON carries full type names, and a
 * custom binder limits which types can be read back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace LorvaTor {
  [Serializable]
  public class Save {

    // Devices may differ and saves might be incompatible.
    public string deviceModel;
    public string deviceName;

    // Controls
    public long created = DateTime.Now.Ticks;
    public long updated = DateTime.Now.Ticks;
    public long saved;

    // Serialized data
    [SerializeField]
    private string data;

    private class JsonSerializerSettingsBinder : System.Runtime.Serialization.SerializationBinder {
      private Dictionary<string, Type> types = new Dictionary<string, Type>();
      private Assembly assembly = typeof(Save).Assembly;

      public override Type BindToType(string assemblyName, string typeName) {
        // Each resolved type is cached per binder, including null for unknown names, so every name
        // is resolved only once.
        if (!types.ContainsKey(typeName)) {
          Type type = GetTypeByName(typeName);
          if (type != null && !IsSaveType(type)) {
            throw new JsonSerializationException(string.Format("Type {0} cannot be read from save data.", typeName));
          }

          types.Add(typeName, type);
        }

        return types[typeName];
      }

      public override void BindToName(Type serializedType, out string assemblyName, out string typeName) {
        assemblyName = serializedType.Assembly.GetName().Name;
        typeName = serializedType.FullName;
      }

      private bool IsSaveType(Type type) {
        if (type.IsArray) return IsSaveType(type.GetElementType());
        // Types from assemblies other than this one and the core library are rejected. Arrays are
        // judged by their element type and generics by every type argument: List<int> passes, but
        // a generic with an argument from another assembly fails.
        if (type.Assembly != assembly && type.Assembly != typeof(object).Assembly) return false;

        foreach (Type argument in type.GetGenericArguments()) {
          if (!IsSaveType(argument)) return false;
        }

        return type.Assembly == assembly || type.IsGenericType || type.IsValueType || type == typeof(string) || type == typeof(object);
      }

      private Type GetTypeByName(string name) {
        Type type = Type.GetType(name);
        if (type != null) return type;

        foreach (Type t in assembly.GetTypes()) {
          // When Type.GetType fails, this assembly is searched with a case-insensitive full-name
          // match.
          if (t.FullName.ToLower() == name.ToLower()) {
            return t;
          }
        }

        return null;
      }
    }

    // Cache the serialize settings
    [NonSerialized]
    private JsonSerializerSettings settings;

    // Data holder;
    [NonSerialized]
    private Dictionary<string, object> values = new Dictionary<string, object>();

    public Save() {
    }

    public T Get<T>(string key) {
      // A missing key yields default(T), such as 0 for int or null for a reference type.
      if (!values.ContainsKey(key)) return default(T);
      // Numbers come back from the JSON as long or double
      if (values[key] is IConvertible && !(values[key] is T)) return (T)Convert.ChangeType(values[key], typeof(T));
      // Values that are not convertible are cast directly, so asking for a different type throws
      // InvalidCastException.
      return (T)values[key];
    }

    public void Set(string key, object value) {
      values[key] = value;
      // updated changes on every Set, while saved changes only in BeforeWriting.
      updated = DateTime.Now.Ticks;
    }

    public void BeforeWriting() {
      deviceModel = SystemInfo.deviceModel;
      deviceName = SystemInfo.deviceName;
      saved = DateTime.Now.Ticks;

      data = JsonConvert.SerializeObject(values, GetSettings());
    }

    public void AfterReading() {
      if (data != null) {
        // Replaces the in-memory dictionary entirely; if data is null, the current values stay.
        values = JsonConvert.DeserializeObject<Dictionary<string, object>>(data, GetSettings());
      }
    }

    private JsonSerializerSettings GetSettings() {
      if (settings == null) {
        settings = new JsonSerializerSettings();
        settings.Binder = new JsonSerializerSettingsBinder();
        // TypeNameHandling.All writes a type name for every object, so nested values come back as
        // their own types rather than as generic JSON objects.
        settings.TypeNameHandling = TypeNameHandling.All;
      }

      return settings;
    }
  }
}
