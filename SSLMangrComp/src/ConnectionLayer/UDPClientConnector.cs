using System.Net.Sockets;
using System.Net;
using System;
using System.Net.Security;
using IACustomException;
using SSLMangrComp.Packets;
using SSLMangrComp.Connectors;


namespace SSLMangrComp.ConnectionLayer
{
    public class UDPClientConnector : IClientWatcher
    {
        #region PRIVATE_MEMBERS

        private UdpClient udp;
        private IPAddress ip;
        private int port;
        private int myPort;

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


        // IClientWatcher Methods - BEGIN  /***************************************************$/
        // 
        /* @Description:  Connecting with a Secure Client Configuration is not supported for UDP. 
         *                
        *  @param: IPAddress, int,  secureClientConfiguration
        *  @return: void
        */
        public void Connect(IPAddress pnIPAddress, int portNumber, SecureClientConfiguration clientConfig)
        {
            throw new NotSupportedException();
        }

        public void Connect(PNConnectionInfo connInfo)
        {
            IPAddress ipAdress = connInfo.PNConnectionConfig.PnIp;
            int portNumber = connInfo.PNConnectionConfig.PnPort;

            try
            {
                ip = ipAdress;
                port = portNumber;

                if (udp == null)
                {
                    udp = new UdpClient(0, AddressFamily.InterNetwork);
                    myPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
                }

            }
            catch (ArgumentException argEx)
            {
                throw new IACommonException(IACommonErrorCode.Udp_ArgumentError, argEx);
            }
            catch (SocketException soc_ex)
            {
                throw new IACommonException(IACommonErrorCode.Udp_SocketError, soc_ex);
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
                udp.Send(dataToWrite, dataToWrite.Length , ip.ToString(), port);

            }
            catch (Exception ex)
            {
                throw new IACommonException(IACommonErrorCode.Udp_ErrorWriteData,ex);
            }


        }


        /* @Description:  Returns the local port number
       *                 
       *  @param: void
       *  @return: int
       */
        public int getPortNumber()
        {
            return myPort;
        }


        public void ShutdownClient()
        {
            if (udp != null)
            {
                udp.Close();
                udp = null;
            }
        }

        #endregion
    }

}
