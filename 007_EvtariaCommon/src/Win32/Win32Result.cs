/*
 * Wraps an optional Win32Exception so callers can read an error code and message instead of
 * catching an exception. A result with no exception means success: IsError is false, ErrorCode is
 * 0 and ErrorText is empty. ThrowIfError turns a stored error back into an exception when the
 * caller wants one.
 */
using System;
using System.ComponentModel;

namespace Evtaria.Common.Win32
{
    /// <summary>
    /// Represents a generalized outcome of Win32 operations.
    /// This class allows for a simplified exception-free way of handling some special cases
    /// that return error codes. Example: empty results for database queries.
    /// </summary>
    public class Win32Result
    {
        #region Public Properties
        
        /// <summary>
        /// Gets the Win32 exception generated during some operation or <b>null</b> if the operation succeeded.
        /// </summary>
        public Win32Exception Exception { get; private set; }

        /// <summary>
        /// Determines if the object holds a reference to an exception that occured during some operation.
        /// Example: invalid credentials on a directory query.
        /// </summary>
        public virtual bool IsError
        {
            // The property is virtual, and ThrowIfError goes through it, so an override also
            // changes whether ThrowIfError throws.
            get { return Exception != null; }
        }

        /// <summary>
        /// Gets the Win32 error code returned from the operation.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                // NativeErrorCode holds the code given to the Win32Exception, so a result built
                // with new Win32Result(5) reports 5.
                if (Exception != null)
                    return Exception.NativeErrorCode;
                return 0;
            }
        }

        /// <summary>
        /// Gets the Win32 error message returned from the operation.
        /// </summary>
        public string ErrorText
        {
            get
            {
                if (Exception != null)
                    return Exception.Message;
                return String.Empty;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="Win32Result"/> class.
        /// </summary>
        public Win32Result()
            : this(null)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Win32Result"/> class.
        /// </summary>
        /// <param name="ex"></param>
        public Win32Result(Win32Exception ex)
        {
            this.Exception = ex;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Win32Result"/> class.
        /// </summary>
        /// <param name="nWindowsErrorCode"></param>
        public Win32Result(int nWindowsErrorCode)
            : this ()
        {
            // Zero is the Win32 success code, so new Win32Result(0) leaves Exception null and
            // reports success. Any other code gets its system message through Win32Exception.
            if(nWindowsErrorCode != 0)
                this.Exception = new Win32Exception(nWindowsErrorCode);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Throws an exception if an error occurred.
        /// </summary>
        public void ThrowIfError()
        {
            // Throwing the stored instance gives it a stack trace that starts at this call.
            if (IsError)
                throw Exception;
        }

        #endregion

        #region Object Override

        /// <summary>
        /// Returns a human-readable string representation of the object.
        /// </summary>
        public override string ToString()
        {
            // For a result built with code 2, this gives the system message followed by " (2)". A
            // success result always prints the fixed text.
            if (Exception != null)
                return string.Format("{0} ({1})", Exception.Message, Exception.NativeErrorCode);
            else
                return "S_OK (0)";
        }

        #endregion

        #region Static Methods 

        /// <summary>
        /// Returns a custom human readable Message for for native win32 errors.
        /// </summary>
        /// <param name="nWin32Code"></param>
        /// <returns></returns>
        public static string Win32CodeToMessage(int nWin32Code)
        {
            // The message text comes from the operating system for that code, so its wording
            // follows the system language. No exception is thrown here.
            Win32Exception ex = new Win32Exception(nWin32Code);
            return ex.Message;
        }

        #endregion
    }
}
