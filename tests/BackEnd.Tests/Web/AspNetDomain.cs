using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// Runs a job inside an ASP.NET application domain, where controls can read the web
    /// configuration while they render. The domain serves a temporary folder whose bin holds the
    /// assemblies of the tests.
    /// </summary>
    public sealed class AspNetDomain : MarshalByRefObject
    {
        private static AspNetDomain s_host;

        private static readonly object s_lock = new object();

        public static string Run(Func<string[], string> job, params string[] args)
        {
            lock (s_lock)
            {
                if (s_host == null)
                    s_host = CreateHost();
            }
            return s_host.Invoke(job, args);
        }

        private static AspNetDomain CreateHost()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "web-tests-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(Path.Combine(strFolder, "bin"));
            foreach (string strFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(strFile, Path.Combine(strFolder, "bin", Path.GetFileName(strFile)), true);
            return (AspNetDomain)ApplicationHost.CreateApplicationHost(typeof(AspNetDomain), "/", strFolder);
        }

        public string Invoke(Func<string[], string> job, string[] args)
        {
            try
            {
                return job(args);
            }
            catch (Exception ex)
            {
                // Not every exception of the web domain can cross to the test's domain.
                throw new InvalidOperationException(ex.ToString());
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Sets up the request of the page the job renders for.
        /// </summary>
        public static void Request(string strPage, string strQuery)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest(strPage, strQuery, new StringWriter()));
        }

        /// <summary>
        /// Runs the page through its whole life cycle for the request and gives what it wrote. A
        /// form body makes the request a POST of that form.
        /// </summary>
        public static string ProcessPage(IHttpHandler page, string strPage, string strQuery, string strFormBody = null)
        {
            StringWriter output = new StringWriter();
            HttpContext context = new HttpContext(strFormBody == null ? new SimpleWorkerRequest(strPage, strQuery, output) : new FormPostRequest(strPage, strQuery, strFormBody, output));
            HttpContext.Current = context;
            context.Handler = page;
            page.ProcessRequest(context);
            context.Response.Flush();
            return output.ToString();
        }
    }

    /// <summary>
    /// A request posting an url-encoded form.
    /// </summary>
    internal class FormPostRequest : SimpleWorkerRequest
    {
        private readonly byte[] m_abBody;

        public FormPostRequest(string strPage, string strQuery, string strFormBody, TextWriter output)
            : base(strPage, strQuery, output)
        {
            m_abBody = Encoding.ASCII.GetBytes(strFormBody);
        }

        public override string GetHttpVerbName()
        {
            return "POST";
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return m_abBody;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override string GetKnownRequestHeader(int index)
        {
            if (index == HeaderContentType)
                return "application/x-www-form-urlencoded";
            if (index == HeaderContentLength)
                return m_abBody.Length.ToString();
            return base.GetKnownRequestHeader(index);
        }
    }
}
