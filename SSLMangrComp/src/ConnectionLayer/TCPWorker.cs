#region LIBRARIES

using System;
using System.Net.Sockets;
using SSLMangrComp.Packets;
using IACustomException;


#endregion



namespace SSLMangrComp.ConnectionLayer
{

    //TCPWorker class implements IServerWorker interface with method Read and Close, It is used by the server to extablish connection with
    //client and serve the request by instantiating and reading from the instance of TCPWorker classes with respect to incoming connections.
    public class TCPWorker : IServerWorker
    {
        #region PUBLIC_MEMBERS

        public TcpClient tcpClient;

       
        private bool signalClose;

       
        public event PacketRecivedHandle ReadPacketReceived;
        
        public event ErrorReceivedHandle ErrorReceived;

        #endregion

        #region MEMBER_FUNCTIONS_AND_CONSTRUCTORS

        //Ctor taking the TcpClient accepted by the TCPServerListener
        public TCPWorker(TcpClient client)
        {
            tcpClient = client;
        }
        #endregion

        /* @Description: Worker thread's Read method, which reads the stream of a connected client, assembles complete messages
         *                from the received bytes and raises ReadPacketReceived for each packet built. It ends when the stream
         *                is closed by the sender or a close was signalled.
       *                 
       *  @param: void
       *  @return: void
       */
        public void Read()
        {
            ErrorReport report = new ErrorReport();

            string strMethodTage = this.GetType().ToString() + ":Read";

            byte[] buffer = new byte[1024];
            MessageBuffer messageBuffer = new MessageBuffer(2048);
            int bytes = 10000;

            NetworkStream stream = tcpClient.GetStream();
            try
            {
                bytes = 10000;
                while ((bytes > 0) && !signalClose)
                {
                    try
                    {
                        bytes = stream.Read(buffer, 0, buffer.Length);
                    }
                    catch (Exception)
                    {
                        // End of stream
                        break;
                    }

                    //also explicitly break out if the stream is closed by the sender...
                    if (bytes <= 0)
                    {
                        break;
                    }

                    messageBuffer.Add(buffer, bytes);

                    byte[] byteMsg;
                    while ((byteMsg = messageBuffer.GetReliableNotifyMessage()) != null)
                    {
                        if (ReadPacketReceived != null)
                        {

                            PacketBase packet = PacketFactory.GetPacket(byteMsg,(int)ConnectionType.TLS);
                            packet.IsPacketRecived = true;
                            ReadPacketReceived(packet);

                        }
                    }

                }

                stream.Close();
                tcpClient.Close();
            }
            catch (IACommonException icom_ex)
            {
                report.ErrCat = (uint)ErrorReportCategory.General;
                report.ErrorID = (uint)IACommonErrorCode.Ssl_SSLConnectionNotEstablished;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }

                stream.Close();
                tcpClient.Close();

            }
            catch (Exception ex)
            {
                report.ErrCat = (uint)ErrorReportCategory.General;
                report.ErrorID = (uint)IACommonErrorCode.Ssl_SSLConnectionNotEstablished;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);
                }

                stream.Close();
                tcpClient.Close();

            }
        }


        /* @Description: After the read method ends, the method Close is invoked by the TCP Server Listner
       *                 
       *  @param: void
       *  @return: void
       */
        public void Close()
        {
            if (tcpClient != null)
            {
                if (tcpClient.Connected && tcpClient.Available > 0)
                {
                    this.signalClose = true;
                }
                else
                {
                    if (tcpClient.Connected)
                    {
                        NetworkStream stream = tcpClient.GetStream();
                        stream.Close();
                    }
                }
            }
        }
    }
}
