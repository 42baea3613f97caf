#region LIBRARIES

using System;
using System.Net;
using IACustomException;
using SSLMangrComp.Packets;
using System.Threading;
using System.Net.Sockets;

#endregion


namespace SSLMangrComp.ConnectionLayer
{

    //TCPServerListener extends ServerBase and implements IServerWatcher, which specifies the methods required by Proxy,
    //Windows Console, Windows Service or any desktop Application
    class TCPServerListener : ServerBase, IServerWatcher
    {
        #region PUBLIC_MEMBERS

        public event PacketRecivedHandle PacketRecived;

        public event ErrorReceivedHandle ErrorReceived;

        #endregion

        #region PUBLIC_METHODS

        /* 
        * @Description:  Not Used for this class
        *  @param: int
        *  @return: void
        */
        public void StartListener(int port)
        {
            throw new NotSupportedException();
        }

        /* @Description:  Starts the TCP Listner thread, which listens for incoming request on specified IP and Port, serves the
        *                 request in it's own Read threads, by instantiating new TCP client objects, with respect to incomning connections
        *  @param: PNConnectionInfo
        *  @return: void
        */
        public void StartListener(PNConnectionInfo connInfo)
        {
            serverInfo = connInfo;

            ShutdownServer();

            _lsnrThread = new Thread(this.Listen);
            _lsnrThread.Start();

            Thread.Sleep(500);
        }

        /* @Description:  Listen thread method to serve requests to each by instantiating new TCPClient objets and spwaning off
        *                 new Threads to perfrom the reading operation.
        *  @param: void
        *  @return: void
        */
        private void Listen()
        {
            ErrorReport report = new ErrorReport();

            string strMethodTage = this.GetType().ToString() + ":Listen";

            // Start the listener...
            try
            {
                lock (m_listenLock)
                {
                    m_stop = false;

                    m_listener = new TcpListener(IPAddress.Any, 0);
                    m_listener.Start(20);


                    // now listen for connections until we are stopped by client...
                    while (!m_stop)
                    {
                        TcpClient tcpClient = m_listener.AcceptTcpClient();
                        Thread.Sleep(500);


                        TCPWorker tcpWorker = new TCPWorker(tcpClient);
                        tcpWorker.ReadPacketReceived += OnWorkerPacket;
     

                        Thread readThread = new Thread(tcpWorker.Read);
                        readThread.Start();

                        readWorkers.Add(tcpWorker);
                    }

                    // The listener has stopped...
                    m_listener.Stop();
                }
            }
            catch (Exception ex)
            {
                if (ex is SocketException && ((SocketException)ex).ErrorCode == 10004)
                {
                    return;
                }

                report.ErrCat = (uint)ErrorReportCategory.Network;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }

                ShutdownServer();
            }
        }
        #endregion

        #region EVENTS_HANDLER

        /* @Description:  Register event for incoming packet
        *  @param: PacketRecivedHandle
        *  @return: void
        */
        public void RegisterIncomingPacketHandler(PacketRecivedHandle hdl)
        {
            PacketRecived += hdl;
        }

        /* @Description:  Registers events for incomign Error
        *  @param: ErrorReceivedHandle
        *  @return: void
        */
        public void RegisterIncomingErrorHandler(ErrorReceivedHandle hdl)
        {
            ErrorReceived += hdl;
        }
        #endregion


        #region PRIVATE_METHODS

        /* @Description:  When a worker returns a packet from its reads, raises PacketRecived under the packet lock.
        *                 Proxy, Windows Service or Windwos Clients are supposed to listent to these callbacks.
        *  @param: PacketBase
        *  @return: void
        */
        protected void OnWorkerPacket(PacketBase packet)
        {
            /// Acquire the lock and pass packet...
            lock (packetLock)
            {
                if (PacketRecived != null)
                {
                    PacketRecived(packet);
                }
            }
        }

        /* @Description:  Raises ErrorReceived with the given error report under the error lock.
        *                 Proxy, Windows Service or Windwos Clients are supposed to listent to these callbacks.
        *  @param: ErrorReport
        *  @return: void
        */
        protected void OnErrorReceived(ErrorReport error)
        {
            /// Acquire the lock and pass error...
            lock (errorLock)
            {
                if (ErrorReceived != null)
                {
                    ErrorReceived(error);
                }
            }
        }
        #endregion
    }
}
