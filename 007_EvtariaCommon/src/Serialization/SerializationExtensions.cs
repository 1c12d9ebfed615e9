/*
 * Adds an extension on Type that reports whether a type is marked serializable and, when asked,
 * whether it also has the (SerializationInfo, StreamingContext) constructor that ISerializable
 * deserialization calls.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Evtaria.Common.Serialization
{
    public static class SerializationExtensions
    {
        public static bool IsSerializable(this Type type, bool constructorRequired = false)
        {
            //We need a type...
            if (type == null)
                return false;
            //Determine if it has the [SerializableAttribute]...
            bool isSerializable = type.IsSerializable;

            //If we don't direct constructors, return then.
            if (!constructorRequired)
                return isSerializable;

            //Ok, look for our protected constructor
            var constructor = type.GetConstructor(
                  BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null,
                  new Type[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);

            // The constructor may be public or non-public but must be an instance constructor. If
            // either check fails, the result is false.
            return isSerializable && constructor != null;
        }
    }
}
