/*
 * Holds a Call-ID value split at '@' into a local part and an optional host part. It renders back
 * as "local@host", or as the local part alone when the second word is empty. NewCallID builds a
 * fresh identifier from a GUID with its dashes removed and no host part. Equality compares both
 * words.
 */
using System;

namespace Evtaria.Messaging.SIP.Messages
{
    public class CallID : SIPHeaderFieldBase
    {
        public string Word1 { get; set; }
        public string Word2 { get; set; }

        public CallID()
            : base("Call-ID")
        {
        }

        public CallID(string strWord1, string strWord2)
            : base("Call-ID")
        {
            Word1 = strWord1;
            Word2 = strWord2;
        }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            // Only the first two '@'-separated pieces are kept, so for "a@b@c" Word1 is "a" and
            // Word2 is "b".
            var strValues = headerField.Value.Split(new char[] {'@'});

            Word1 = strValues[0];

            if (strValues.Length > 1)
            {
                Word2 = strValues[1];
            }
        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            headerField.Value = GetValue();
        }


        public override string GetValue()
        {
            if (!string.IsNullOrEmpty(Word2))
            {
                return string.Format("{0}@{1}", Word1, Word2);
            }

            return Word1;
        }

        public override string ToString()
        {
            return GetValue();
        }

        public static CallID NewCallID()
        {
            // The GUID's 36-character text minus its 4 dashes leaves 32 hex digits, which form the
            // whole value.
            return new CallID(Guid.NewGuid().ToString().Replace("-", ""), null);
        }

        public override int GetHashCode()
        {
            return (base.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            var objOther = obj as CallID;
            return objOther != null && Word1 == objOther.Word1 && Word2 == objOther.Word2;
        }
    }
}
