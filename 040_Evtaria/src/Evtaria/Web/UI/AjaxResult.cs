using System;
using System.Web.Script.Serialization;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Defines a return value of AJAX page method.
    /// </summary>
    // Example: {"Status":"OK", "StatusDescription":"..."}
    [Serializable]
    public class AjaxResult
    {
        /// <summary>
        /// Status strings that client script checks in the serialized JSON.
        /// </summary>
        public const string PAGE_METHOD_STATUS_OK = "OK";
        public const string PAGE_METHOD_STATUS_REDIRECT = "REDIRECT";
        public const string PAGE_METHOD_STATUS_ERROR = "ERROR";
        /// <summary>
        /// Not produced by the Status mapping below; it exists for callers to use.
        /// </summary>
        public const string PAGE_METHOD_RESULT_UNAUTHENTICATED = "UNAUTHENTICATED";

        /// <summary>
        /// Gets or sets the type of the result type.
        /// </summary>
        /// <value>The type of the result type.</value>
        public AjaxResultTypes ResultType { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public string Status
        {
            // Any result type other than Error reads as "OK".
            get
            {
                switch (ResultType)
                {
                    case AjaxResultTypes.OK:
                        return PAGE_METHOD_STATUS_OK;
                    case AjaxResultTypes.Error:
                        return PAGE_METHOD_STATUS_ERROR;
                    default:
                        return PAGE_METHOD_STATUS_OK;
                }
            }
            set
            {
                // Unknown strings, including "REDIRECT" and "UNAUTHENTICATED", map to OK, so they
                // do not survive a set/get round trip.
                switch (value)
                {
                    case PAGE_METHOD_STATUS_OK:
                        ResultType = AjaxResultTypes.OK;
                        break;
                    case PAGE_METHOD_STATUS_ERROR:
                        ResultType = AjaxResultTypes.Error;
                        break;
                    default:
                        ResultType = AjaxResultTypes.OK;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the status description.
        /// </summary>
        /// <value>The status description.</value>
        public string StatusDescription { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public object Result { get; set; }

        /// <summary>
        /// Gets or sets the action to be performed by client code after Ajax request (postback) completes.
        /// </summary>
        /// <value>Information about the action to be performed by client code.</value>
        public AjaxResultAction Action { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AjaxResult"/> class.
        /// </summary>
        public AjaxResult()
            : this(AjaxResultTypes.OK, null)
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AjaxResult"/> class.
        /// </summary>
        /// <param name="objResult">The object result.</param>
        public AjaxResult(object objResult)
            : this(AjaxResultTypes.OK, objResult)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AjaxResult"/> class.
        /// </summary>
        /// <param name="resultType">Type of the result.</param>
        public AjaxResult(AjaxResultTypes resultType)
            : this(resultType, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AjaxResult"/> class.
        /// </summary>
        /// <param name="resultType">Type of the result.</param>
        /// <param name="result">The result.</param>
        public AjaxResult(AjaxResultTypes resultType, object result)
        {
            // The default result type is OK with no result object.
            ResultType = resultType;
            Result = result;
        }

        /// <summary>
        /// Converts an object to a JSON string.
        /// </summary>
        /// <returns>
        /// JSON string presention of the object.
        /// </returns>
        /// <example>
        /// Example demonstrates simple method that creates ajax result and returns JSON item (object) in it:    
        /// <code>
        /// [WebMethod]
        /// public static string GetSystemUpdates()
        /// {
        ///     AjaxResult oAjaxResult = new AjaxResult(new MyJsonItem());
        ///     return oAjaxResult.ToString();
        /// }
        /// </code>
        /// Example of error AJAX response like:
        /// <code>
        /// {"Status":"ERROR","StatusDescription":"You are Not Authenticated!","Result":null}
        /// </code>
        /// Example of positive AJAX response like (its important all your Result objects has parameterless constructors):
        /// <code>
        /// {"Status":"OK","Result":{"Info":"My object value"}}
        /// </code>
        /// </example>
        public override string ToString()
        {
            // Status is serialized from ResultType, so both appear in the JSON; Result objects
            // need parameterless constructors for a round trip.
            return new JavaScriptSerializer().Serialize(this); 
        }
    }
}
