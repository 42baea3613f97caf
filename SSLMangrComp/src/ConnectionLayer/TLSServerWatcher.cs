    /*
     * Runs a TLS server on its own thread. It accepts TCP clients on a port the system chooses and
     * gives each one a TLSWorker on a separate thread. Listen loads the server certificate, CA
     * chain and DH parameters once through SetupSecureServer and passes the same objects to every
     * worker. Worker packets return through OnWorkerPacket to the private PacketRecived event,
     * which callers reach only through RegisterIncomingPacketHandler. ValidateRemoteCert is handed
     * to each worker, so certificate problems in any client handshake are reported through this
     * object's ErrorReceived.
     */
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using OpenSSL.Core;
    using OpenSSL;
    using OpenSSL.Crypto;
    using OpenSSL.X509;
    using IACustomException;
    using SSLMangrComp.Packets;

    namespace SSLMangrComp.ConnectionLayer
    {
        class TLSServerWatcher : ServerBase, IServerWatcher
        {
            /// <summary>
            /// Credentials shared by reference with every worker. SetupSecureServer assigns each
            /// one only when its configuration entry is present, and otherwise the field keeps any
            /// earlier value.
            /// </summary>
            X509Certificate cert = null;
            X509Chain caChain = null;
            DH dh;
            SecureServerConfiguration serverConfiguration;
            public TLSServerWatcher()
            {
            }

            /// <summary>
            /// Calls ShutdownServer before starting the new listener thread, then blocks the caller
            /// for 500 ms.
            /// </summary>
            public void StartListener(PNConnectionInfo connInfo)
            {
                m_LMode = SubscriptionType.Secure;
                serverConfiguration = connInfo.TLSServerConfig;
                ShutdownServer();
                _lsnrThread = new Thread(new ThreadStart(Listen));
                _lsnrThread.Start();
                Thread.Sleep(500);
            }

            void Listen()
            {
                TcpClient client = null;
                ErrorReport error = new ErrorReport();

                try
                {
                    // m_listenLock is held for the whole accept loop, until the loop ends or an
                    // exception leaves it.
                    lock (m_listenLock)
                    {
                        m_stop = false;
                        //Accept all connections
                        m_listener = new TcpListener(System.Net.IPAddress.Any, 0);
                        m_listener.Start(500);
                        // Credentials are loaded after the listener starts but before the first
                        // accept, so every worker receives the same objects.
                        SetupSecureServer();
                        while ((m_stop == false))
                        {
                            //Wait till a client connects to the server
                            client = m_listener.AcceptTcpClient();
                            Thread.Sleep(500);
                            // Each worker gets the shared credentials and this object's
                            // ValidateRemoteCert. Its packets are forwarded through
                            // OnWorkerPacket, and its Read starts on a new thread.
                            TLSWorker w = new TLSWorker(serverConfiguration, cert, caChain, dh, client, ValidateRemoteCert);
                            w.ReadPacketReceived += new PacketRecivedHandle(OnWorkerPacket);
                            Thread thread = new Thread(new ThreadStart(w.Read));
                            thread.Start();
                            readWorkers.Add(w);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // A SocketException with error code 10004 ends the thread with no report. Any
                    // other exception raises an ErrorReport with category 200, the value of
                    // ErrorCategory.LinkEstablishmentError, and ID 1069, then calls
                    // ShutdownServer.
                    if (ex is System.Net.Sockets.SocketException && ((SocketException)ex).ErrorCode == 10004)
                    {
                        return;
                    }
                    else
                    { 
                        error.ErrCat = 200;
                        error.ErrorID = 1069;
                        if (ErrorReceived != null)
                        {
                            ErrorReceived(error);
                        }
                        ShutdownServer();
                    }
                }
            }

            /// <summary>
            /// Loads nothing unless the mode is Secure and a configuration exists. It reads the
            /// base64 PKCS#12 certificate with its passphrase, the base64 DER CA certificate turned
            /// into a PEM chain, and the PEM DH parameters.
            /// </summary>
            private void SetupSecureServer()
            {
                if (m_LMode == SubscriptionType.Secure)
                {
                    if (serverConfiguration != null)
                    {
                        if ((serverConfiguration.ClientCertificate != null) && (serverConfiguration.ClientKeyPassphrase != null) && (String.Empty != serverConfiguration.ClientCertificate) && (String.Empty != serverConfiguration.ClientKeyPassphrase))
                        {
                            // The entry named ClientCertificate serves here as the server's own
                            // certificate.
                            cert = OpenSSL.X509.X509Certificate.FromPKCS12(new BIO(System.Convert.FromBase64String(serverConfiguration.ClientCertificate)), serverConfiguration.ClientKeyPassphrase);
                            X509List localcerts = new X509List();
                            localcerts.Add(cert);
                        }
                        if ((serverConfiguration.CACertificate != null) && (String.Empty != serverConfiguration.CACertificate))
                        {
                            caChain = new X509Chain(OpenSSL.X509.X509Certificate.FromDER(new BIO(System.Convert.FromBase64String(serverConfiguration.CACertificate))).PEM);    
                        }
                        if (serverConfiguration.DHParameters != null)
                        {
                            dh = DH.FromParametersPEM(new BIO(serverConfiguration.DHParameters));
                        }
                    }
                }
            }
            public void RegisterIncomingPacketHandler(PacketRecivedHandle hdl)
            {
                PacketRecived += hdl;
            }

            public void RegisterIncomingErrorHandler(ErrorReceivedHandle hdl)
            {
                ErrorReceived += hdl;
            }

            /// <summary>
            /// Uses the same issuer-matching rule as the client connector: a match for a later
            /// acceptable issuer replaces an earlier one, and null is returned when none match. It
            /// is static so that TLSWorker can pass it without an instance.
            /// </summary>
            public static X509Certificate clientCertificateSelectionCallback(object sender, string targetHost, X509List localCerts, X509Certificate remoteCert, string[] acceptableIssuers)
            {
                X509Certificate certificateSelected = null;
                // Use to match CAs if multiple CAs and client certificates are present
                for (int issuerIndex = 0; issuerIndex < acceptableIssuers.GetLength(0); issuerIndex++)
                {
                    X509Name issuerName = new X509Name(acceptableIssuers[issuerIndex]);
                    foreach (X509Certificate certificateFromList in localCerts)
                    {
                        if (certificateFromList.Issuer.CompareTo(issuerName) == 0)
                        {
                            certificateSelected = certificateFromList;
                            break;
                        }
                    }
                    issuerName.Dispose();
                }
                return certificateSelected;
            }

            /// <summary>
            /// Only X509_V_OK accepts. Validity-date errors and a self-signed leaf raise an
            /// ErrorReport with category 400, the value of ErrorCategory.CertificateError, instead
            /// of throwing, and then reject. The chain-trust codes reject with no report. The CRL
            /// and out-of-memory codes also return false without a report, as does any unlisted
            /// result.
            /// </summary>
            public bool ValidateRemoteCert(object obj, X509Certificate cert, X509Chain chain, int depth, VerifyResult result)
            {
                bool validate = false;
                ErrorReport error = new ErrorReport();
                TLSServerWatcher tmp = this;
                
                switch (result)
                {
                    case VerifyResult.X509_V_OK:
                        validate = true;
                        break;
                    case VerifyResult.X509_V_ERR_CERT_NOT_YET_VALID:
                    case VerifyResult.X509_V_ERR_ERROR_IN_CERT_NOT_BEFORE_FIELD:
                        error.ErrCat = 400;
                        error.ErrorID = 1081;
                        if (tmp.ErrorReceived != null)
                        {
                            tmp.ErrorReceived(error);
                        }
                        validate = false;
                        break;
                    case VerifyResult.X509_V_ERR_CERT_HAS_EXPIRED:
                    case VerifyResult.X509_V_ERR_ERROR_IN_CERT_NOT_AFTER_FIELD:
                        error.ErrCat = 400;
                        error.ErrorID = 1080;
                        if (tmp.ErrorReceived != null)
                        {
                            tmp.ErrorReceived(error);
                        }
                        validate = false;
                        break;
                    case VerifyResult.X509_V_ERR_DEPTH_ZERO_SELF_SIGNED_CERT:
                        error.ErrCat = 400;
                        error.ErrorID = 1087;
                        if (tmp.ErrorReceived != null)
                        {
                            tmp.ErrorReceived(error);
                        }
                        validate = false;
                        break;
                    case VerifyResult.X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT:
                    case VerifyResult.X509_V_ERR_SELF_SIGNED_CERT_IN_CHAIN:
                    case VerifyResult.X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT_LOCALLY:
                    case VerifyResult.X509_V_ERR_UNABLE_TO_VERIFY_LEAF_SIGNATURE:
                    case VerifyResult.X509_V_ERR_CERT_UNTRUSTED:
                        validate = false;
                        break;
                    //Don't err on these OpenSSL error codes
                    case VerifyResult.X509_V_ERR_CRL_NOT_YET_VALID:
                    case VerifyResult.X509_V_ERR_CRL_HAS_EXPIRED:
                    case VerifyResult.X509_V_ERR_ERROR_IN_CRL_LAST_UPDATE_FIELD:
                    case VerifyResult.X509_V_ERR_ERROR_IN_CRL_NEXT_UPDATE_FIELD:
                    case VerifyResult.X509_V_ERR_OUT_OF_MEM:
                        break;
                }
                return validate;
            }

            /// <summary>
            /// True only when both arguments are non-null and cert is == to one entry of chain.
            /// </summary>
            static bool CheckCert(X509Certificate cert, X509Chain chain)
            {
                bool check = false;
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
                            check = true;
                            break;
                        }
                    }
                    return check;
                }
            }
            /// <summary>
            /// Packets from all worker threads are raised one at a time under packetLock.
            /// </summary>
            protected void OnWorkerPacket(PacketBase packet)
            {
                lock (packetLock)
                {
                    if (PacketRecived != null)
                    {
                        PacketRecived(packet);
                    }
                }
            }

            /// <summary>
            /// Raises ErrorReceived under errorLock, so reports are serialized the same way as
            /// packets.
            /// </summary>
            protected void OnErrorReceived(ErrorReport error)
            {
                lock (errorLock)
                {
                    if (ErrorReceived != null)
                    {
                        ErrorReceived(error);
                    }
                }
            }
            /// <summary>
            /// Both events are private; handlers are added only through the two Register methods.
            /// </summary>
            private event PacketRecivedHandle PacketRecived;
            private event ErrorReceivedHandle ErrorReceived;
        }
    }
