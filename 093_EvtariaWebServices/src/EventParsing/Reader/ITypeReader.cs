/*
 * Declares a reader that tests whether a JSON object suits it and, if so, reads it into a T.
 * TypeReaderTypes tags each reader's kind with bit-flag values.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Evtaria.Web.Services.EventParsing.Reader
{
    public enum TypeReaderTypes
    {
        Simple = 0x0001,
        Default = 0x0002,
        Specialized = 0x0004,
        All = 0x03FF
    }
    public interface ITypeReader<T>
    {
        TypeReaderTypes Type { get; }
        bool CanRead(JObject jObject);
        bool Read(JObject jObject, out T target);
    }
}
