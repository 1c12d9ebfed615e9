using System;
using System.Net;

namespace Evtaria.Net.Rest {
  /// <summary>
  /// Defines a response received through an HTTP request.
  /// </summary>
  public class RestResponse {

    #region Properties
    /// <summary>
    /// Optionally the reponse content.
    /// </summary>
    public String Content {
      // Null when the body could not be read.
      get;
      set;
    }

    /// <summary>
    /// Status code of the response.
    /// </summary>
    public HttpStatusCode StatusCode {
      // Filled in even when reading the body failed.
      get;
      set;
    }
    #endregion
  }
}
