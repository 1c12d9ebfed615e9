/*
 * Declares a reader that reports through CanRead whether it accepts a Json.NET JObject and
 * converts it to T through Read, whose bool result tells whether the conversion succeeded.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Evtaria.Messaging.EventParsing.Reader
{
    public interface ITypeReader<T>
    {
        TypeReaderTypes Type { get; }

        bool CanRead(JObject jObject);

        bool Read(JObject jObject, out T target);
    }
}
