/*
 * Base for the module's helpers, giving each one its owning module and sub-service, logging
 * shortcuts, the sub-service's address and a shared UI culture. Helpers that run worker threads
 * end them with CloseThread, first by interrupting and then by aborting.
 */
using System;
using System.Data.Odbc;
using System.Globalization;
using Evtaria.Common.ExceptionHandling;
using Evtaria.Common.Logging;
using System.Threading;

namespace Evtaria.Modules.SMSFinder
{
    public class ServiceClassBase<TypeModule, TypeSubService>
        where TypeModule : MainModule
        where TypeSubService : SubService
    {
        /// <summary>
        /// Static in a generic class, so one value is shared by all instances with the same
        /// TypeModule and TypeSubService pairing, not across all helpers.
        /// </summary>
        private static CultureInfo m_cultureInfo;

        public TypeModule Module { get; private set; }

        public TypeSubService SubService { get; private set; }

        public CTraceLogger Logger
        {
            get
            {
                // Without a module, a new CTraceLogger is created on every access.
                if (this.Module == null)
                    return new CTraceLogger();
                return this.Module.Logger;
            }
        }

        public string ServiceAddress
        {
            get
            {
                if (this.Module != null && this.SubService != null)
                    return this.Module.GetServiceFrom(this.SubService);
                else return string.Empty;
            }
        }

        public static CultureInfo CultureInfo
        {
            get
            {
                // While unset, the getter returns the current thread's own culture, so
                // ResetCultureInfo then changes nothing.
                if (m_cultureInfo == null)
                    return Thread.CurrentThread.CurrentUICulture;
                else return m_cultureInfo;
            }
            set { m_cultureInfo = value; }
        }

        #region -- Constructor --

        public ServiceClassBase(TypeSubService subService)
        {
            this.SubService = subService;
            // The module comes from the sub-service through an 'as' cast, so it is null if that
            // module is not a TypeModule.
            if (subService != null)
                this.Module = subService.MainModule as TypeModule;
        }
        public ServiceClassBase(TypeModule module)
        {
            this.Module = module;
        }

        #endregion

        protected void CloseThread(Thread thread)
        {
            if (thread != null)
            {
                if (thread.IsAlive)
                {
                    try
                    {
                        // Interrupt takes effect only when the thread blocks in a wait, sleep or
                        // join; a busy thread keeps running, which is why IsAlive is checked again
                        // below.
                        thread.Interrupt();
                    }
                    catch (Exception e)
                    {
                        LogDebugFormat("Thread interrupted with exception: {0}", ExceptionHelper.GetExceptionAsText(e));
                    }
                }

                // Make sure we are dead or make him "dead" if not interrupted.
                if (thread.IsAlive)
                {
                    // Gives an interrupted thread 30 ms to finish before falling back to Abort.
                    Thread.Sleep(30);

                    try
                    {
                        thread.Abort();
                    }
                    catch (Exception e)
                    {
                        LogDebugFormat("Thread aborted with exception: {0}", ExceptionHelper.GetExceptionAsText(e));
                    }
                }
            }
        }

        protected void LogDebug(string strText)
        {
            Logger.LogDebug(strText);
        }

        protected void LogDebugFormat(string strText, params object[] args)
        {
            Logger.LogDebugFormat(strText, args);
        }

        protected void LogError(string strText)
        {
            Logger.LogError(strText);
        }

        protected void LogErrorFormat(string strText, params object[] args)
        {
            Logger.LogErrorFormat(strText, args);
        }

        protected void ResetCultureInfo()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo;
        }
    }
}
