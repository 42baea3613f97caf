#region LIBRARIES

using System;
using IACustomException;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SSLMangrComp.Packets;

#endregion



namespace SSLMangrComp.ConnectionLayer
{
    //The UDPConnector class is an IClientServerConnector implementation that is connects
    //interested parties by connecting to a remote IP pair using UDP PDUs.
    public class UDPCConnector : IClientServerConnector
    {
        #region PRIVATE_MEMBERS

        private UdpClient udp;
        private IPAddress ip;
        private int port;
        private int myPort;
        private bool stop;

        private Thread lsnrThread;

        private TimeSpan m_TimeOutSpan;

        private PresenceInfo_CallBack m_pCB;	// Not Used
        private ReportOnError_CallBack m_eCB;




        #endregion

        #region PUBLIC_PROPERTIES

        public ReportOnError_CallBack ErrorCallback
        {
            get { return m_eCB; }
            set { m_eCB = value; }
        }

        #endregion

        #region PUBLIC_METHODS


        //***************************************************************************************
        // set timeout for the threads
        // 
        public void SetTimeOutVal(int secsTime)
        {
            m_TimeOutSpan = new TimeSpan(0, 0, secsTime);
        }



        //Event is use to register callback for Packet recived
        public event PacketRecivedHandle PacketRecived;

        //Event is used to regsiter call back for Error
        public event ErrorReceivedHandle ErrorReceived;


       /**************************************/

        /* @Description:  Stop the UDP Listener
        *  @param: None
        *  @return: void
        */
        public void ShutdownServer()
        {
            stop = true;

            if (udp != null)
            {
                udp.Close();
            }

            lsnrThread = null;

        }

        /* @Description:  Not supported for the UDP Listner
        *  @param: pnIPAddress, secureServerConfiguration, mode
        *  @return: void
        */
        public void StartListner(IPAddress pnIPAddress, SecureServerConfiguration secureServerConfiguration, Packets.SubscriptionType mode)
        {
            throw new NotSupportedException();
        }


        /* @Description:  Start the UDP client. It starts the listner thread, which opens a udp port for listening; the receive call is
         *               blocking and OS will handle it
        *  @param: void
        *  @return: void
        */
        public void StartListner(int portNo)
        {
            stop = false;
            myPort = portNo;

            lsnrThread = new Thread(this.Listen);
            lsnrThread.Start();
            lsnrThread.Name = "UDPPacketListenerThread";

            Thread.Sleep(2000);
        }


        /*  
        * @Description:  Processes the packages which are reads from listning client, it creates the packet object from the byte array,
        *                Raises the ErrorReceived or PacketReceived callbacks, if any packet was formed properly out of the received byte array
        *  @param: object
        *  @return: void
        */
        public void HandlePackage(object o)
        {
            ErrorReport report = new ErrorReport();
            try
            {
                byte[] bytes = (byte[])o;

                if (null != PacketRecived)
                {
                    PacketBase packet = SSLMangrComp.Packets.PacketFactory.GetPacket(bytes, (int)ConnectionType.Local);
                    packet.IsPacketRecived = true;
                    PacketRecived(packet);
                }
            }
            catch
            {
                report.ErrCat = (uint)ErrorReportCategory.General;
                report.ErrorID = (uint)IACommonErrorCode.Udp_PacketInvalid;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }

            }

        }

        // IClientConnector Methods - BEGIN  /***************************************************$/
        // 
        /* @Description:  UDP Listener, which listen to all incomign connections, create packet object from byte array
         *                
        *  @param: void
        *  @return: void
        */
        private void Listen()
        {
            ErrorReport report = new ErrorReport();

            string strMethodTage = this.GetType().ToString() + ":Listen";
            AutoResetEvent recvThreadCompletedEvent = new AutoResetEvent(false);
            DateTime dtReceiveTime = DateTime.Now;

            IPEndPoint remoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);

            try
            {
                udp = new UdpClient(myPort);
                while (!stop)
                {
                    byte[] receiveBytes = udp.Receive(ref remoteIpEndPoint);

                    //handle packet
                    HandlePackage(receiveBytes);

                    if (m_TimeOutSpan > TimeSpan.Zero && DateTime.Now.Subtract(dtReceiveTime) >= m_TimeOutSpan)
                    {
                        throw new IACommonException(IACommonErrorCode.Udp_TimeoutError) { Source = strMethodTage };
                    }
                    dtReceiveTime = DateTime.Now;

                    ShutdownServer();
                }
                
             
            }
            catch (IACommonException icom_ex)
            {
                report.ErrCat = (uint)ErrorReportCategory.General;
                report.ErrorID = (uint)IACommonErrorCode.Udp_TimeoutError;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }
                

            }
            catch (Exception ex)
            {
                report.ErrCat = (uint)ErrorReportCategory.General;
                report.ErrorID = (uint)IACommonErrorCode.Udp_PacketInvalid;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }
                

            }
            finally
            {

               
                ShutdownServer();
            }
        }



        /* @Description:  Connect to IP Address and port of the client to write on particular UDP port. 
         *                
        *  @param: IPAddress, int,  secureClientConfiguration
        *  @return: void
        */
        public void Connect(IPAddress pnIPAddress, int portNumber, SecureClientConfiguration clientConfig)
        {
            ErrorReport report = new ErrorReport();

            String strMethodTage = this.GetType().ToString() + ":Connect";

            try
            {
                Connect(pnIPAddress, portNumber); //UDP doesn't accept Secure Client Configuration
            }
            catch (ArgumentException argEx)
            {
                report.ErrCat = (uint)ErrorReportCategory.Network;
                report.ErrorID = (uint)IACommonErrorCode.Udp_ArgumentError;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }
                
            }
            catch (SocketException soc_ex)
            {
                report.ErrCat = (uint)ErrorReportCategory.Network;
                report.ErrorID = (uint)IACommonErrorCode.Udp_SocketError;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }
                
            }

        }

        public void Connect(IPAddress pnIPAddress, int portNumber)
        {
            ErrorReport report = new ErrorReport();

            String strMethodTage = this.GetType().ToString() + ":Connect";

            try
            {
                ip = pnIPAddress;
                port = portNumber;

                if (udp == null)
                {
                    udp = new UdpClient(AddressFamily.InterNetwork);
                }

            }
            catch (ArgumentException argEx)
            {
                report.ErrCat = (uint)ErrorReportCategory.Network;
                report.ErrorID = (uint)IACommonErrorCode.Udp_ArgumentError;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }
                
            }
            catch (SocketException soc_ex)
            {
                report.ErrCat = (uint)ErrorReportCategory.Network;
                report.ErrorID = (uint)IACommonErrorCode.Udp_SocketError;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }
                
            }
        }


        /* @Description:  To write on specified UDP port of the called IP Address, the send function deals with UDP packets
         *                
        *  @param: byte[]
        *  @return: void
        */
        public void WriteData(byte[] dataToWrite)
        {

            try
            {
                udp.Send(dataToWrite, dataToWrite.Length, ip.ToString(), port);

            }
            catch 
            {
                ErrorReport report = new ErrorReport();

                report.ErrCat = (uint)ErrorReportCategory.General;
                report.ErrorID = (uint)IACommonErrorCode.Udp_ErrorWriteData;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }
                
            }
        }


        public bool IsServerRunning()
        {
            return (false == stop);
        }


        public int getPortNumber()
        {
            return myPort;
        }


        public void ShutdownClient()
        {
        }


        // IClientConnector Methods - END    /***************************************************$/
        public void RegisterIncomingPacketHandler(PacketRecivedHandle hdl)
        {
            PacketRecived += hdl;
        }


        public void RegisterIncomingErrorHandler(ErrorReceivedHandle hdl)
        {
            ErrorReceived += hdl;
        }
        #endregion
    }

}
