/*
 * Converts objects to and from BinaryFormatter output in layers: the Base64 helpers call the byte
 * helpers, which call the stream helpers. A round trip is ObjectToBase64 followed by
 * GetObjectFromBase64<T> with a matching type. Every object in the graph must be marked
 * serializable, or Serialize throws.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Evtaria.Common.Serialization
{
    public static class ObjectSerializer
    {
        /// <summary>
        /// get object from a stream
        /// </summary>
        public static T GetObjectFromStream<T>(Stream stream)
            where T : class
        {
            // Deserialize reads from the stream's current position. The cast throws
            // InvalidCastException when the stored object is not a T.
            BinaryFormatter formatter = new BinaryFormatter();

            // deserialize stream back to object
            return (T)formatter.Deserialize(stream);
        }

        public static void ObjectToStream(Stream stream, object objObject)
        {
            // serialize object to stream
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, objObject);
        }
        /// <summary>
        /// get object from an array of bytes
        /// </summary>
        public static T GetObjectFromBytes<T>(byte[] byteObject)
            where T : class
        {
            MemoryStream memStream = new MemoryStream(byteObject);
            return GetObjectFromStream<T>(memStream);
        }

        /// <summary>
        /// get byte representation of the object
        /// </summary>
        /// <param name="objObject"></param>
        /// <returns></returns>
        public static byte[] ObjectToBytes(object objObject)
        {
            MemoryStream stream = new MemoryStream();
            ObjectToStream(stream, objObject);
            // ToArray copies every written byte whatever the stream's current position is.
            return stream.ToArray();
        }

        public static T GetObjectFromBase64<T>(string strBase64)
            where T : class
        {
            return GetObjectFromBytes<T>(Convert.FromBase64String(strBase64));
        }

        public static string ObjectToBase64(object objObject)
        {
            return Convert.ToBase64String(ObjectToBytes(objObject));
        }
    }
}
