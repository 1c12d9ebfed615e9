/*
 * Models the CSeq header as a sequence number plus a method name. A value like "3 INVITE" is read
 * into the two properties and written back in the same "number method" order. Equality compares
 * both the number and the method, and the transaction code relies on this to recognise a
 * retransmitted request.
 */
using System;

namespace Evtaria.Messaging.SIP.Messages
{
    public class CSeq : SIPHeaderFieldBase
    {
        public string Method { get; set; }

        public int Sequence { get; set; }

        public CSeq()
            : base("CSeq")
        { 
        }

        public CSeq(CSeq seq)
            : base("CSeq")
        {
            Method = seq.Method;
            Sequence = seq.Sequence;
        }

        /// <summary>
        /// Starts a new sequence at 1 for the given method.
        /// </summary>
        public CSeq(string strMethod)
            : base("CSeq")
        {
            Method = strMethod;
            Sequence = 1;
        }

        protected override void ParseInternal(SIPHeaderField headerField)
        {
            // Splits on single spaces, so "7 REGISTER" gives ["7","REGISTER"]. A first token that
            // is not a number leaves Sequence unchanged instead of throwing.
            var strValues = headerField.Value.Split(new char[] { ' ' });

            int nSequence = 0;
            if (int.TryParse(strValues[0], out nSequence))
            {
                Sequence = nSequence;
            }

            if (strValues.Length > 1)
            {
                Method = strValues[1];
            }
        }

        protected override void UpdateHeaderField(SIPHeaderField headerField)
        {
            headerField.Value = string.Format("{0} {1}", Sequence, Method);
        }

        public override int GetHashCode()
        {
            return (base.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            var objOther = obj as CSeq;
            return objOther != null && Sequence == objOther.Sequence && Method == objOther.Method;
        }
    }
}
