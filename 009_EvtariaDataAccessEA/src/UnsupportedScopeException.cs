/*
 * Exception that records which access-control scope was not supported. The message-only
 * constructor sets Scope to ScopeTypes.Yes, the other two store the scope passed in, and the
 * scope-only one also builds the message from it.
 */
using System;
using Evtaria.Models.AccessControl;

namespace Evtaria.DataAccess.EA
{
    [Serializable()]
    public class UnsupportedScopeException : System.Exception
    {
        public ScopeTypes Scope { get; set; }

        public UnsupportedScopeException(string strMessage)
            : base(strMessage)
        {
            Scope = ScopeTypes.Yes;
        }

        public UnsupportedScopeException(string strMessage, ScopeTypes scope)
            : base(strMessage)
        {
            this.Scope = scope;
        }

        public UnsupportedScopeException(ScopeTypes scope)
            : base(string.Format("Scope '{0}' not supported.", scope))
        {
            this.Scope = scope;
        }
    }
}
