/*
 * Logs exceptions that no code caught, by subscribing to the application domain's
 * UnhandledException event once InitializeUnexceptedExceptionHandling is called. Each such
 * exception is written as fatal. When the runtime is about to terminate, a new exception carrying
 * the same text is thrown from the handler.
 */
using System;
using System.Threading;
using Evtaria.Common.ExceptionHandling;

namespace Evtaria.Modules.SMSFinder
{
    /// <summary>
    /// A service to handle unexpected exceptions. This is used as a catch-all since internal exceptions may sometimes be lost when using
    /// threads and delegates.
    /// </summary>
    /// <typeparam name="TypeModule"></typeparam>
    /// <typeparam name="TypeSubService"></typeparam>
    public class UnexpectedExceptionHandler<TypeModule, TypeSubService> : ServiceClassBase<TypeModule, TypeSubService>
        where TypeModule : MainModule
        where TypeSubService : SubService
    {
        public UnexpectedExceptionHandler(TypeModule module)
            : base(module)
        {
        }

        #region -- Methods --

        public void InitializeUnexceptedExceptionHandling()
        {
            // Each call adds another subscription, so calling it twice logs every exception twice.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            string strText = ExceptionHelper.GetExceptionAsText(e.Exception);
            Logger.LogErrorFormat("Error on thread: {0}. ", strText);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string strText = null;
            // ExceptionObject may be null or an object that is not an Exception, so each case gets
            // its own text.
            if (e.ExceptionObject == null)
                strText = "Exception is null.";
            else if (e.ExceptionObject is Exception)
                strText = ExceptionHelper.GetExceptionAsText(e.ExceptionObject as Exception);
            else strText = "Exception object: " + e.ExceptionObject.ToString();
            Logger.LogFatalFormat("Error {0}. ", strText);

            // IsTerminating is true when the runtime will end the process after this event.
            if (e.IsTerminating)
            {
                throw new Exception("Unhandled exception: " + strText);
            }
        }

        #endregion -- Methods --
    }
}
