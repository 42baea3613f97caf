#region LIBRARIES

using IACustomException;
using OpenSSL;
using OpenSSL.Core;
using OpenSSL.Crypto;
using OpenSSL.X509;
using SSLMangrComp.Packets;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

#endregion


namespace SSLMangrComp.ConnectionLayer
{
    //TLSServerListner implemnts IServerListner interface and is used by Proxy, Windows Cosole,Windows Service or any desktop Application 
    //to start up a listner thread, that only listens for TLS connections
    class TLSServerListener : IServerListener
    {
        #region PRIVATE_MEMBERS

        private Thread m_lsnrThread;

        private TcpListener m_listener;
        private TcpClient m_client;

        private SslStream m_sslStream;
        

        private bool m_stop = true;
        private object m_shutdownLock = new object();
        private object m_listenLock = new object();

        private SecureServerConfiguration serverConfiguration;

        private IPAddress m_pnIPAddress;

        private SubscriptionType m_LMode;

        #endregion

        #region PUBLIC_MEMBERS

        public event PacketRecivedHandle PacketRecived;

        public event ErrorReceivedHandle ErrorReceived;

        #endregion

        #region PUBLIC_METHODS

        // IServerListener Methods           /***************************************************$/
        //
        //


        /* @Description:  Start the TLSServer listner thread, using Secure Client Configuration to authenticate the
        *                 Sending Client. 
        *  @param: pnIPAddress, secureServerConfig, LMode
        *  @return: void
        */
        public void StartListner(IPAddress pnIPAddress, SecureServerConfiguration secureServerConfig, SubscriptionType LMode)
        {
            m_pnIPAddress = pnIPAddress;
            serverConfiguration = secureServerConfig;
            m_LMode = LMode;

            ShutdownServer();

            m_lsnrThread = new Thread(this.Listen);
            m_lsnrThread.Start();

            Thread.Sleep(500);
        }
     

        /* @Description:  Dummy method only used for UDP Listner
       *                 
       *  @param: port
       *  @return: void
       */
        public void StartListner(int port)
        {
            throw new NotSupportedException();
        }

 
        /* @Description:  Listen thread method which is started when StartListner is called, initializes SSLStream Object from the
        *                 TCPClient, validates the client credentials secure client configuration, creates the packageFromBytes
        *                 and suppplies that that package to PacketRecived method. Creates and returns an error report in case
        *                 any errors happen while listning.
        *  @param: void
        *  @return: void
        */
        void Listen()
        {
            X509Certificate clientCert = null;
            X509Chain caCert = null;
            DH dhParmeters = null;

            ErrorReport report = new ErrorReport();

            string strMethodTage = this.GetType().ToString() + ":Listen";

            // Start the listener...

            try
            {
                lock (m_listenLock)
                {
                    m_stop = false;

                    m_listener = new TcpListener(IPAddress.Any, 0);
                    m_listener.Start(5);


                    // setup the client certs, CA certs and DH parameters if required...

                    if (m_LMode == SubscriptionType.Secure)
                    {
                        if (serverConfiguration != null)
                        {
                            if (serverConfiguration.ClientCertificate != null &&
                                serverConfiguration.ClientKeyPassphrase != null &&
                                serverConfiguration.ClientCertificate != string.Empty &&
                                serverConfiguration.ClientKeyPassphrase != string.Empty)
                            {
                                // load the client certificate...

                                clientCert = X509Certificate.FromPKCS12(new BIO(Convert.FromBase64String(serverConfiguration.ClientCertificate)), serverConfiguration.ClientKeyPassphrase);
                                X509List x509list = new X509List();
                                // add the PKCS12 file to x509 list
                                x509list.Add(clientCert);
                            }



                            // setup CA certificates...

                            if (serverConfiguration.CACertificate != null && serverConfiguration.CACertificate != string.Empty)
                            {
                                caCert = new X509Chain(X509Certificate.FromDER(new BIO(Convert.FromBase64String(serverConfiguration.CACertificate))).PEM);
                            }


                            //// setup the DH parameters...
                            if (serverConfiguration.DHParameters != null)
                            {
                                dhParmeters = DH.FromParametersPEM(new BIO(serverConfiguration.DHParameters));
                            }

                        }
                    }


                    // now listen for connections until we are stopped by client or withou supplied credentials so we do not DoS the server...
                    byte[] buffer = new byte[1024];
                    MessageBuffer messageBuffer = new MessageBuffer(2048);
                    int bytes = 10000;
                    while (!m_stop)
                    {
                        m_client = m_listener.AcceptTcpClient();


                        // creat the SSL stream...
                        m_sslStream = new SslStream(m_client.GetStream(), false, ValidateRemoteCert, clientCertificateSelectionCallback);

                        if (m_LMode == SubscriptionType.Secure && serverConfiguration != null)
                        {
                            // setup the server cipher list...
                            if (serverConfiguration.CipherSuites != string.Empty)
                            {
                                m_sslStream.SetCipherList(serverConfiguration.CipherSuites);
                            }


                            // authenticate the server (and possibly the client also if they present a cert to us)...
                            if ((caCert != null) && (clientCert != null))
                            {
                                m_sslStream.AuthenticateAsServer(clientCert, true, caCert, SslProtocols.Tls, SslStrength.High, false, dhParmeters);
                            }
                        }

                        try
                        {
                            if (m_LMode == SubscriptionType.Secure && serverConfiguration != null)
                            {
                                // If server was unable to authenticate client client as Mutual Authentication was not enabled by the local 
                                // Server or else the client could not authenticate, disconnect the SocketErrorCode.
                                if (m_sslStream.IsMutuallyAuthenticated == false)
                                {
                                    report.ErrorID = (uint)IACommonErrorCode.Ssl_MutuallyAuthenticatationError;
                                    report.ErrCat = (uint)ErrorReportCategory.General;
                                    if (null != ErrorReceived)
                                    {
                                        ErrorReceived(report);

                                    }

                                    ShutdownServer();

                                    return;
                                }



                                // only the TLS protocol is supported...
                                if (m_sslStream.SslProtocol != SslProtocols.Tls)
                                {
                                    report.ErrorID = (uint)IACommonErrorCode.Ssl_SSLConnectionNotEstablished;
                                    report.ErrCat = (uint)ErrorReportCategory.General;
                                    if (null != ErrorReceived)
                                    {
                                        ErrorReceived(report);

                                    }

                                    ShutdownServer();

                                    return;
                                }


                                // make sure at least 256bit strength was used...
                                if (m_sslStream.CipherStrength < 256)
                                {
                                    report.ErrorID = (uint)IACommonErrorCode.Ssl_SSLUnsupportedCipherSuite;
                                    report.ErrCat = (uint)ErrorReportCategory.General;
                                    if (null != ErrorReceived)
                                    {
                                        ErrorReceived(report);

                                    }

                                    ShutdownServer();

                                    return;
                                }
                            }

                            bytes = 10000;
                            while (!m_stop && (bytes > 0))
                            {
                                try
                                {
                                    bytes = m_sslStream.Read(buffer, 0, buffer.Length);
                                }
                                catch (Exception)
                                {
                                    // End of stream
                                    bytes = 0;
                                }

                                //also explicitly break out if the stream is closed by the sender...
                                if (bytes == 0)
                                {
                                    m_sslStream.Close();
                                    break;
                                }

                                messageBuffer.Add(buffer, bytes);


                                byte[] byteMsg;
                                while ((byteMsg = messageBuffer.GetReliableNotifyMessage()) != null)
                                {
                                    if (PacketRecived != null)
                                    {
                                        //event the byte stream...
                                        PacketBase packet = PacketFactory.GetPacket(byteMsg, (int)ConnectionType.TLS);
                                        packet.IsPacketRecived = true;

                                        PacketRecived(packet);


                                        // allow only a single packet...
                                        return;
                                    }

                                }
                            }
                        }
                        catch (IACommonException icom_ex)
                        {
                            report.ErrorID = (uint)IACommonErrorCode.Ssl_SSLConnectionNotEstablished;
                            report.ErrCat = (uint)ErrorReportCategory.General;
                            if (null != ErrorReceived)
                            {
                                ErrorReceived(report);

                            }

                            ShutdownServer();
                        }
                        catch (Exception ex)
                        {

                            report.ErrorID = (uint)IACommonErrorCode.Ssl_SSLConnectionNotEstablished;
                            report.ErrCat = (uint)ErrorReportCategory.General;
                            if (null != ErrorReceived)
                            {
                                ErrorReceived(report);

                            }

                            ShutdownServer();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_stop)
                {
                    return;
                }

                report.ErrorID = (uint)IACommonErrorCode.Ssl_SSLListenerError;
                report.ErrCat = (uint)ErrorReportCategory.Network;
                if (null != ErrorReceived)
                {
                    ErrorReceived(report);

                }

                ShutdownServer();
            }
        }


       
        /* @Description:  Returns if the Listner thread is running or not
       *                 
       *  @param: void
       *  @return: bool
       */
        public bool IsServerRunning()
        {
            return !m_stop;
        }


        /* @Description:  Shuts down the Server , closing underlying TCPClient and TCPListener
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

                    if (m_sslStream != null)
                    {
                        m_sslStream.Close();
                    }

                    if (m_client != null)
                    {
                        m_client.Close();
                    }

                    if (m_listener != null)
                    {
                        m_listener.Stop();
                    }

                    m_lsnrThread = null;
                }


            }
        }


       /* @Description:  Gets listening PortNumber
      *                 
      *  @param: void
      *  @return: port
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

        // IServerListener Methods           /***************************************************$/


        /* @Description:  Registeres event for incoming package
       *                 
       *  @param: PacketRecivedHandle
       *  @return: void
       */
        public void RegisterIncomingPacketHandler(PacketRecivedHandle hdl)
        {
            PacketRecived += hdl;
        }


        /* @Description:  Registeres event for incoming error that happen while lsitning by server
       *                 
       *  @param: ErrorReceivedHandle
       *  @return: void
       */
        public void RegisterIncomingErrorHandler(ErrorReceivedHandle hdl)
        {
            ErrorReceived += hdl;
        }


        /* @Description:  This is the default client certificate selection callback, which selects the local certificate
         *                issued by one of the acceptable issuers.
       *                 
       *  @param: sender, targetHost, localCerts, remoteCert, acceptableIssuers
       *  @return: X509Certificate
       */
        public static X509Certificate clientCertificateSelectionCallback(object sender,
                                string targetHost,
                                X509List localCerts,
                                X509Certificate remoteCert,
                                string[] acceptableIssuers)
        {

            X509Certificate cert = null;
            for (int i = 0; i < acceptableIssuers.GetLength(0); i++)
            {
                X509Name issuerName = new X509Name(acceptableIssuers[i]);
                foreach (X509Certificate certificate in localCerts)
                {
                            if (certificate.Issuer.CompareTo(issuerName) == 0)
                                {
                                    cert = certificate;
                                    break;
                                }
                }

                issuerName.Dispose();

                if (cert != null)
                {
                    break;
                }
            }

            return cert;
        }
        #endregion

        #region PRIVATE_METHODS

        /* @Description: Default remote certificate validation callback.
       *                 
       *  @param: obj, cert, chain, depth, result
       *  @return: Boolean
       */
        private Boolean ValidateRemoteCert(object obj, X509Certificate cert, X509Chain chain, int depth, VerifyResult result)
        {
            Boolean m_validationResult = false;
            ErrorReport report = new ErrorReport();


            TLSServerListener TLSSInstance = this;
            switch (result)
            {
                case VerifyResult.X509_V_OK:
                    m_validationResult = true;
                    break;
                case VerifyResult.X509_V_ERR_CERT_NOT_YET_VALID:
                case VerifyResult.X509_V_ERR_ERROR_IN_CERT_NOT_BEFORE_FIELD:
                    report.ErrCat = (uint)ErrorReportCategory.Security;
                    report.ErrorID = (uint)IACommonErrorCode.Ssl_UnableToDecryptCertSigantures;
                    if (null != TLSSInstance.ErrorReceived)
                    {
                        TLSSInstance.ErrorReceived(report);
                    }
                    m_validationResult = false;
                    break;
                case VerifyResult.X509_V_ERR_CERT_HAS_EXPIRED:
                case VerifyResult.X509_V_ERR_ERROR_IN_CERT_NOT_AFTER_FIELD:
                    report.ErrCat = (uint)ErrorReportCategory.Security;
                    report.ErrorID = (uint)IACommonErrorCode.Ssl_CertSignatureFailure;
                    if (null != TLSSInstance.ErrorReceived)
                    {
                        TLSSInstance.ErrorReceived(report);
                    }
                    m_validationResult = false;
                    break;
                case VerifyResult.X509_V_ERR_DEPTH_ZERO_SELF_SIGNED_CERT:
                    report.ErrCat = (uint)ErrorReportCategory.Security;
                    report.ErrorID = (uint)IACommonErrorCode.Ssl_UnableToGetCertIssue;
                    if (null != TLSSInstance.ErrorReceived)
                    {
                        TLSSInstance.ErrorReceived(report);
                    }
                    m_validationResult = false;
                    break;
                case VerifyResult.X509_V_ERR_SELF_SIGNED_CERT_IN_CHAIN:
                    m_validationResult = false;
                    break;
                case VerifyResult.X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT:
                case VerifyResult.X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT_LOCALLY:
                case VerifyResult.X509_V_ERR_UNABLE_TO_VERIFY_LEAF_SIGNATURE:
                case VerifyResult.X509_V_ERR_CERT_UNTRUSTED:
                    m_validationResult = false;
                    break;
                default:
                    m_validationResult = false;
                    break;
            }
            return m_validationResult;
        }


        /* @Description: Default remote server checkCert method, which verifies if Certificate chain is valid or not.
      *                 
      *  @param: cert, chain
      *  @return: Boolean
      */
        private static Boolean CheckCert(X509Certificate cert, X509Chain chain)
        {
            if ((cert == null) || (chain == null))
            {
                return false;
            }
            else
            {
                foreach (X509Certificate item in chain)
                {
                    if (cert == item)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion


    }
}
