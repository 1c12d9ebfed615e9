using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Evtaria.Common.Helper;
using Evtaria.Common.ExceptionHandling;

namespace Evtaria.Modules.SMSFinder
{
    /// <summary>
    /// A receiver helper that listens for TCP requests.
    /// </summary>
    /// <typeparam name="TypeModule"></typeparam>
    /// <typeparam name="TypeSubService"></typeparam>
    public abstract class TcpReceiver<TypeModule, TypeSubService> : ServiceClassBase<TypeModule, TypeSubService>, IDisposable
        where TypeModule : MainModule
        where TypeSubService : SubService
    {
        /// <summary>
        /// Every handler thread is kept for Dispose and never removed, so the list grows with each
        /// connection.
        /// </summary>
        List<Thread> m_listThreadPool = new List<Thread>();
        private object m_objCommunicationLock = null;
        private bool m_bDone = false;

        /// <summary>
        /// The listening thread
        /// </summary>
        private Thread m_listenThread;

        /// <summary>
        /// The listener
        /// </summary>
        private TcpListener m_listener;

        /// <summary>
        /// Used to store the listen ip
        /// </summary>
        private string m_strIP;

        /// <summary>
        /// Used to store the listen port
        /// </summary>
        private int m_iPort;

        /// <summary>
        /// If listening goes wrong we set this flag
        /// </summary>
        private bool m_bErrorListening = false;

        public TcpReceiver(TypeSubService subService) : base(subService)
        {
        }

        /// <summary>
        /// User calls this when he wants to listen
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="iPortNum"></param>
        public void Listen(string strIP, int iPortNum, object objCommunicationLock)
        {
            m_objCommunicationLock = objCommunicationLock;
            m_strIP = strIP;
            m_iPort = iPortNum;

            ErrorListening = false;

            //start listening thread
            m_listenThread = new Thread(new ThreadStart(DoListen));
            m_listenThread.Start();
        }

        /// <summary>
        /// This is our listening thread
        /// </summary>
        private void DoListen()
        {
            try
            {
                // Reset on the listening thread. A Dispose that runs before this line is undone by
                // it.
                m_bDone = false;

                //Get IP address object from IP string
                IPAddress ip = IPAddress.Parse(m_strIP);

                //set up TcpListener object
                m_listener = new TcpListener(ip, m_iPort);

                //start listening socket
                m_listener.Start();

                LogDebugFormat("Listening On: {0}:{1}", ip, m_iPort);

                //listening loop		
                while (!m_bDone)
                {
                    LogDebug("Waiting for connection...");

                    //this will block untill someone connects
                    var client = m_listener.AcceptTcpClient();

                    //Launch a new thread to read client command
                    //this allow for next connection, while the client get read.
                    var lThread = new Thread(ProcessRequest);

                    lThread.Name = "HTTP Request";
                    lThread.Start(client);

                    m_listThreadPool.Add(lThread);
                }
            }
            catch (Exception e)
            {
                // Stopping the listener makes AcceptTcpClient throw. m_bDone separates that
                // shutdown from a real error.
                if (!m_bDone)
                {
                    ErrorListening = true;

                    //The thread stopped because of exception that we did not stop it yet - we had an error
                    LogErrorFormat("Error listening on port: {0}", ExceptionHelper.GetExceptionAsText(e));
                }

                //else m_bDone = true - means that we stoped listing on port intentionally and the error is probably due to
                //listener.Stop() and closing the stream.
            }
        }

        protected abstract void ReadRequest(byte[] readBuffer, int iBufferSize);

        /// <summary>
        /// This is the code that handle the clients request
        /// </summary>
        /// <param name="objClient">The connecting client</param>
        private void ProcessRequest(object objClient)
        {
            try
            {
                LogDebug("Connection accepted. ");

                using (var client = objClient as TcpClient)
                {
                    var totalBuffer = new List<byte>();
                    var readBuffer = new byte[client.ReceiveBufferSize];

                    using (var ns = client.GetStream())
                    {
                        {
                            int iBufferSize = ns.Read(readBuffer, 0, client.ReceiveBufferSize);
                            if (iBufferSize > 0)
                            {
                                byte[] buffer = new byte[iBufferSize];
                                Array.Copy(readBuffer, buffer, iBufferSize);
                                totalBuffer.AddRange(buffer);
                            }

                            // DataAvailable only reports bytes already received. A request still
                            // on its way can be cut off here and is passed on partly read.
                            while (iBufferSize > 0 && ns.DataAvailable)
                            {
                                iBufferSize = ns.Read(readBuffer, 0, client.ReceiveBufferSize);
                                byte[] buffer = new byte[iBufferSize];
                                Array.Copy(readBuffer, buffer, iBufferSize);
                                totalBuffer.AddRange(buffer);
                            }

                            // Requests from every connection are handled one at a time under the
                            // shared lock, which also covers the lock passed in by the caller.
                            lock (m_objCommunicationLock)
                            {
                                // ReadRequest is called even when nothing was read, with an empty
                                // buffer and size 0.
                                ReadRequest(totalBuffer.ToArray(), totalBuffer.Count);

                                WriteResponse(ns);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogErrorFormat("Error processing request: {0}", ExceptionHelper.GetExceptionAsText(e));
            }
        }

        protected abstract void WriteResponse(NetworkStream ns);

        #region properties

        public string IP
        {
            get { return m_strIP; }
            set { m_strIP = value; }
        }

        public int Port
        {
            get { return m_iPort; }
            set { m_iPort = value; }
        }

        public bool ErrorListening
        {
            get { return m_bErrorListening; }
            set { m_bErrorListening = value; }
        }

        #endregion properties

        #region IDisposable Members

        /// <summary>
        /// Dispose (that's why IDisposable is implemented). Ends the listening thread
        /// </summary>
        public void Dispose()
        {
            // Set before stopping the listener so the exception it causes is not logged as an
            // error.
            m_bDone = true;

            if(m_listener != null)
            {
                try
                {
                    m_listener.Stop();
                    LogDebug("m_listener stopped. ");
                }
                catch (Exception ex)
                {
                    LogDebugFormat("m_listener stopped but with an exception: {0}", ExceptionHelper.GetExceptionAsText(ex));
                }

                m_listener = null;
            }

            if(m_listenThread != null)
            {
                CloseThread(m_listenThread);
                m_listenThread = null;
            }

            foreach (var pThread in m_listThreadPool)
            {
                CloseThread(pThread);
            }

            LogDebug("Receiver disposed. ");
        }
        #endregion IDisposable Members
    }
}
