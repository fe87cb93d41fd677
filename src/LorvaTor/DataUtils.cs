using System;
using System.IO;
using UnityEngine;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace LorvaTor
{
    /// <summary>
    /// Useful methods for manipulating random data
    /// </summary>
    public class DataUtils
    {
        /// <summary>
        /// Generates a Global Unique ID
        /// </summary>
        public static string GetGuid(bool shorten = true)
        {
            var uid = Guid.NewGuid();
            if (shorten)
            {
                string guid = Convert.ToBase64String(uid.ToByteArray());
                guid = guid.Replace("/", "_").Replace("+", "-");
                return guid.Substring(0, 22);
            }
            return uid.ToString();
        }

        /// <summary>
        /// Deep clone an object via serialization
        /// </summary>
        public static T CloneSerialized<T>(T obj)
        {
            using (var memoryStream = new System.IO.MemoryStream())
            {
                var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, obj);
                memoryStream.Position = 0;
                return (T)binaryFormatter.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// Shallow clone all public fields from source to a new instance of the same type
        /// </summary>
        public static T ShallowCopy<T>(T obj)
        {
            Type type = obj.GetType();
            T instance = (T)Activator.CreateInstance(type);
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            foreach (var f in fields)
            {
                f.SetValue(instance, f.GetValue(obj));
            }
            return instance;
        }
    } 
}
