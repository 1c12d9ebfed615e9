using System;

namespace Evtaria.Net.Rest {
  /// <summary>
  /// Base class for all clients that use REST services.
  /// </summary>
  public class BaseClient {
    #region Type members
    /// <summary>
    /// Constant for GET requests.
    /// </summary>
    public const String REQUEST_METHOD_GET = "GET";
    /// <summary>
    /// Constant for POST requests.
    /// </summary>
    public const String REQUEST_METHOD_POST = "POST";
    /// <summary>
    /// Constant for JSON requests.
    /// </summary>
    public const String CONTENT_TYPE_JSON = "application/json";
    #endregion

    #region Protected methods
    /// <summary>
    /// Creates a Basic Authentication header with Base64 encoding.
    /// </summary>
    /// <param name="strUsername">The Username.</param>
    /// <param name="strPassword">The password.</param>
    /// <returns>Basic Authentication header.</returns>
    protected static String CreateBasicAuthenticationHeader(String strUsername, String strPassword) {
      // A colon inside the username would make the split ambiguous on the receiving side, since
      // the pair is joined with a single colon and no escaping.
      var strHeader = String.Format(
        "{0}:{1}",
        strUsername,
        strPassword);
      var bHeader = System.Text.Encoding.UTF8.GetBytes(strHeader);
      // Example: "ab" and "cd" give "ab:cd", whose UTF-8 bytes encode to "YWI6Y2Q=", returned as
      // "Basic YWI6Y2Q=".
      strHeader = System.Convert.ToBase64String(bHeader);
      return String.Format(
        "Basic {0}",
        strHeader);
    }
    #endregion
  }
}
