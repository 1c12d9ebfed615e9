/*
 * Logs tokens for failure diagnostics without ever accepting one. Creating the handler logs a
 * warning. Each CanReadToken call logs the warning again and the raw token, then returns false.
 * CanValidateToken is false, and the type, read and write members throw NotSupportedException.
 */
using System;
using System.Xml;
using Evtaria.Web.UI;
using Microsoft.IdentityModel.Tokens;

namespace EAPortal.Auth
{
    /// <summary>
    /// This Token handler is for failure diagnostics only. Please remove this in productive scenarios from idadfs:TokenHandlerChain in web.config
    /// </summary>
    public class LogSecurityTokenHandler : SecurityTokenHandler
    {
        public LogSecurityTokenHandler()
        {
            WebDiagnostics.Current.Logger.LogWarn(this, "CanReadToken", string.Empty, "This Token handler is for failure diagnostics only. Please remove this in productive scenarios from idadfs:TokenHandlerChain in web.config");
        }

        public override bool CanValidateToken
        {
            get
            {
                return false;
            }
        }

        public override bool CanReadToken(string token)
        {
            WebDiagnostics.Current.Logger.LogWarn(this, "CanReadToken", string.Empty, "This Token handler is for failure diagnostics only. Please remove this in productive scenarios from idadfs:TokenHandlerChain in web.config");
            // The full token string goes to the debug log, so it shows up in logs whenever debug
            // logging is on.
            WebDiagnostics.Current.Logger.LogDebug(this, "CanReadToken", string.Empty, "Received Token: " + token);
            // Returning false after logging means the handler declines every token it is asked
            // about.
            return false;
        }

        public override Type TokenType
        {
            get
            {
                // The handler has no token type of its own. TokenType, ReadToken and WriteToken
                // all throw NotSupportedException.
                throw new NotSupportedException();
            }
        }

        public override SecurityToken ReadToken(XmlReader reader, TokenValidationParameters validationParameters)
        {
            throw new NotSupportedException();
        }

        public override void WriteToken(XmlWriter writer, SecurityToken token)
        {
            throw new NotSupportedException();
        }
    }
}
