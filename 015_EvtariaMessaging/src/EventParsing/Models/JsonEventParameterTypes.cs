using System;

namespace Evtaria.Messaging.EventParsing.Models
{
    /// <summary>
    /// Members mirror JTokenType one to one; the order here does not match JTokenType numerically,
    /// so always convert through ToEventParameterType.
    /// </summary>
    public enum JsonEventParameterTypes
    {
        None,
        Object,
        Array,
        Constructor,
        Property,
        Comment,
        Integer,
        Float,
        String,
        Boolean,
        Null,
        Undefined,
        Date,
        Raw,
        Bytes,
        Guid,
        Uri,
        TimeSpan
    }
}
