#region LIBRARIES


using IACustomException;
using SSLMangrComp.Packets;
using System;
using System.Net;
using System.Collections.Generic;

using System.Threading;
using System.Net.Sockets;






#endregion


namespace SSLMangrComp.ConnectionLayer
{

    //ServerBase holds the listener state, the read workers and the shutdown logic shared by the server listeners used by
    //Proxy, Windows Console, Windows Service or any desktop Application
    public class ServerBase 
    {

        #region MEMBERS

        protected bool m_stop = true;
        protected object m_shutdownLock = new object();
        protected object m_listenLock = new object();
        protected object packetLock = new Object();
        protected object errorLock = new Object();

        protected bool _signalCloseStream;

        protected Thread _lsnrThread;
        protected TcpListener m_listener;
        protected List<IServerWorker> readWorkers = new List<IServerWorker>();

        protected IPAddress m_pnIPAddress;
        protected SubscriptionType m_LMode;

        protected PNConnectionInfo serverInfo;

        #endregion

        #region PUBLIC_METHODS
        /* @Description:  Starting a listner by port number alone is not supported by the base server.
       *                 
       *  @param: PortNumber
       *  @return: void
       */
        public void StartListener(int port)
        {
            throw new NotSupportedException();
        }

        /* @Description:  Returns if server is running or not
       *                 
       *  @param: void
       *  @return: bool
       */
        public bool IsServerRunning()
        {
            return !m_stop;
        }

         /* @Description:  Signals that the client stream should be closed
       *                 
       *  @param: void
       *  @return: void
       */
        public void SignalCloseStream()
        {
            lock (m_shutdownLock)
            {
                _signalCloseStream = true;
            }
        }


        /* @Description:  Returns the port number the listner is bound to, or 0 when it is not running
       *                 
       *  @param: void
       *  @return: int
       */
        public int getPortNumber()
        {
            if (!IsServerRunning())
            {
                return 0;
            }

            if (!(m_listener.LocalEndpoint is IPEndPoint))
            {
                return 0;
            }

            return ((IPEndPoint)m_listener.LocalEndpoint).Port;
        }


        /* @Description:  Shuts down the underlying listner thread
       *                 
       *  @param: void
       *  @return: void
       */
        public void ShutdownServer()
        {
            lock (m_shutdownLock)
            {

                if (IsServerRunning())
                {
                    m_stop = true;

                    foreach (IServerWorker worker in readWorkers)
                    {
                        if (worker != null)
                        {
                            worker.Close();
                        }
                    }

                    Thread.Sleep(500);

                    // ShutdownServer the listner...
                    if (m_listener != null)
                    {
                        m_listener.Stop();
                    }

                    _lsnrThread = null;
                }
            }
        }

        #endregion
    }
}
