/*
 * Declares an exception type derived from CommonApplicationException that adds no state of its
 * own. Each of its five constructors passes its message, inner exception and error code unchanged
 * to the matching base constructor.
 */
using System;
using Evtaria.Common.Exceptions;

namespace Evtaria.Web.Services.WebTemplates
{
  public class TemplatePackInstallerException : CommonApplicationException
  {
    public TemplatePackInstallerException()
      : base()
    {
    }

    public TemplatePackInstallerException(string strMessage)
      : base(strMessage)
    {
    }

    public TemplatePackInstallerException(string strMessage, Int32 nErrorCode)
      : base(strMessage, nErrorCode)
    {
    }

    public TemplatePackInstallerException(string strMessage, Exception innterException)
      : base(strMessage, innterException)
    {
    }

    public TemplatePackInstallerException(string strMessage, Exception innterException, Int32 nErrorCode)
      : base(strMessage, innterException, nErrorCode)
    {
    }
  }
}
