using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace LorvaTor
{
    /// <summary>
    /// Serializes and Deserializes Objects to Bytes
    /// </summary>
    public static class BytesUtils
    {
        /// <summary>
        /// Converts a serializable object into an array of Bytes.
        /// </summary>
        public static byte[] ToBytes(object o)
        {
            var ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, o);
            byte[] data = ms.ToArray();
            ms.Close();
            return data;
        }

        /// <summary>
        /// Converts an array of Bytes into its original type in the form of an Object.
        /// </summary>
        public static object FromBytes(byte[] bytes)
        {
            Stream stream = new MemoryStream(bytes);
            return new BinaryFormatter().Deserialize(stream);
        }

        /// <summary>
        /// Converts an array of Bytes into an Object and then changes it to a specified type.
        /// </summary>
        public static object FromBytes(byte[] bytes, System.Type type)
        {
            return System.Convert.ChangeType(FromBytes(bytes), type);
        }

        /// <summary>
        /// Converts an array of Bytes into its original type in the form of type you specified (T).
        /// </summary>
        public static T FromBytes<T>(byte[] bytes)
        {
            return (T)FromBytes(bytes);
        }
    }
}
