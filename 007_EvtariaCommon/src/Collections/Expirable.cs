using System;

namespace Evtaria.Common.Collections
{
    /// <summary>
    /// A value that is valid for a given time from its creation. The value stays readable after
    /// expiry; callers check IsExpired first.
    /// </summary>
    public class Expirable<T>
    {
        private readonly DateTime m_dtExpires;

        public Expirable(T value, TimeSpan tsValidFor)
        {
            Value = value;
            m_dtExpires = DateTime.UtcNow + tsValidFor;
        }

        public T Value { get; private set; }

        public bool IsExpired
        {
            get { return DateTime.UtcNow >= m_dtExpires; }
        }
    }
}
