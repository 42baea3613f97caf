/*
 * Serves one accepted TLS client. Read wraps the socket in an SslStream, runs the server handshake
 * in AuthenticateClient and checks the negotiated session in IsAuthenticated. It then reads the
 * decrypted bytes into a MessageBuffer and raises ReadPacketReceived for each complete
 * length-prefixed message. A failed handshake raises a fixed Notify packet instead. Close may run
 * while Read is looping, and either asks the loop to stop or closes the stream under it.
 */
using System;
using System.Net.Sockets;
using OpenSSL;
using OpenSSL.Crypto;
using OpenSSL.X509;
using SSLMangrComp.Packets;
using System.Security.Cryptography;
using OpenSSL.Core;
using IACustomException;

namespace SSLMangrComp.ConnectionLayer
{
    class TLSWorker: IServerWorker
    {
        SecureServerConfiguration serverConfiguration;
        X509Certificate cert;
        X509Chain caChain;
        DH dh;
        TcpClient tcpClient;
        RemoteCertificateValidationHandler validateRemoteCert;

        public byte[] errNotifyPacket = new byte[] {28, 0, 4, 0x01, 0x00, 0x03, 0x01, 0x02, 0x01, 
                                                    0x04, 0x00, 0xAE, 0xD1, 0x7F, 0x0A,0x06,0x31,0x00,
                                                    0x31,0x00,0x31,0x00,0x02,0x02,0x30, 0x00, 0x0E,0x02,
                                                    0x30,0x00};
        /// <summary>
        /// Set by Close; the read loop stops at its next check.
        /// </summary>
        bool signalClose = false;
        public event PacketRecivedHandle ReadPacketReceived;
        public event ErrorReceivedHandle ErrorReceived;

        public TLSWorker(SecureServerConfiguration serverConfig, X509Certificate certificate, X509Chain certificateChain, DH dhparams, TcpClient client, RemoteCertificateValidationHandler remoteCertificateValidation)
        {
            serverConfiguration = serverConfig;
            cert = certificate;
            caChain = certificateChain;
            dh = dhparams;
            tcpClient = client;
            validateRemoteCert = remoteCertificateValidation;
        }
        /// <summary>
        /// Reads in 1024-byte chunks into a 2048-byte ring buffer, whose usable capacity is 2047
        /// bytes. So at most 1023 bytes of an unfinished message can wait for the next read; more
        /// than that makes Add throw, which ends in the generic error report.
        /// </summary>
        public void Read()
        {
            ErrorReport error = new ErrorReport();
            
            // Buffer for reading data
            Byte[] bytes = new Byte[1024];
            // MessageBuffer used for reading data into packets
            MessageBuffer msgbuffer = new MessageBuffer(2048);

            int numBytesRead = 10000;

            // Certificate verification
            SslStream sslSt = new SslStream(tcpClient.GetStream(), false,
                          validateRemoteCert,
                          new LocalCertificateSelectionHandler(TLSServerWatcher.clientCertificateSelectionCallback));

            // On a failed handshake the client is already closed. A Notify built from
            // errNotifyPacket with MessageID 0xFF is raised to the packet handlers, and the worker
            // ends.
            if (!AuthenticateClient(sslSt))
            {

                // sending Security Breach Notification message
                Notify security = new Notify(errNotifyPacket, 2);
                security.MessageID = 0xFF;
                security.IsPacketRecived = true;
                this.ReadPacketReceived(security);
                return;
            }
            try
            {
                if (IsAuthenticated(sslSt))
                {
                    numBytesRead = 10000;
                    // Loop to receive all the data sent by the client.

                    // Reading Data
                    while ((numBytesRead > 0) && (signalClose == false))
                    {
                        try
                        {
                            // A read exception, including one caused by Close shutting the stream,
                            // counts as end of data.
                            numBytesRead = sslSt.Read(bytes, 0, bytes.Length);
                        }
                        catch (Exception)
                        {
                            numBytesRead = 0;
                        }
                        if (numBytesRead <= 0)
                        {
                            break;
                        }

                        // Add to MessageBuffer
                        msgbuffer.Add(bytes, numBytesRead);

                        // Process messages in the buffer
                        byte[] msg = null;
                        // Drains every complete message in the buffer. GetReliableNotifyMessage
                        // waits for at least 6 bytes, reads a two-byte length L with BitConverter
                        // and returns L+2 bytes, length field included. With 10 bytes buffered and
                        // L=8, one 10-byte message comes out and the buffer is empty.
                        while ((msg = msgbuffer.GetReliableNotifyMessage()) != null)
                        {
                            if (ReadPacketReceived != null)
                            {
                                PacketBase packet = SSLMangrComp.Packets.PacketFactory.GetPacket(msg, 2);
                                packet.IsPacketRecived = true;
                                ReadPacketReceived(packet);
                            }
                        }
                    }
                }
                // Also reached when IsAuthenticated fails, so the connection is closed after that
                // error report.
                sslSt.Close();
                tcpClient.Close();
            }
            catch (IACommonException e)
            {
                // Both catch blocks report category 300, the value of ErrorCategory.ProtocolError,
                // with ID 1070, and close the client.
                error.ErrCat = 300;
                error.ErrorID = 1070;
                if (ErrorReceived != null)
                {
                    ErrorReceived(error);
                }
                tcpClient.Close();
            }
            catch (Exception ex)
            {
                error.ErrCat = 300;
                error.ErrorID = 1070;
                if (ErrorReceived != null)
                {
                    ErrorReceived(error);
                }
                sslSt.Close();
                tcpClient.Close();
            }
        }

        /// <summary>
        /// With bytes still waiting on the socket, only the stop flag is set and the loop ends
        /// after its current pass. With none waiting, it closes the network stream, so a blocked
        /// read fails and the loop ends.
        /// </summary>
        public void Close()
        {
            if (tcpClient != null)
            {
                if (tcpClient.Connected == true)
                {
                    if (tcpClient.Available > 0)
                    {
                        signalClose = true;
                    }
                    else
                    {
                        if(tcpClient.Connected)
                            tcpClient.GetStream().Close();
                    }

                }
               
            }
        }

        /// <summary>
        /// Sets the cipher list when one is configured, then runs the TLS 1.2 server handshake with
        /// the shared certificate, CA chain and DH parameters. With no configuration, or without
        /// both certificate and chain, no handshake runs and true is still returned. Any exception
        /// closes the client and returns false.
        /// </summary>
        private bool AuthenticateClient(SslStream sslStream)
        {
            try
            {
                if (serverConfiguration != null)
                {
                    if (serverConfiguration.CipherSuites != String.Empty)
                    {
                        sslStream.SetCipherList(serverConfiguration.CipherSuites);
                    }
                    if ((caChain != null) && (cert != null))
                    {
                        sslStream.AuthenticateAsServer(cert, true, caChain, SslProtocols.Tls12, SslStrength.High, false, dh);
                    }
                }

                return true;
            }
            catch (IACommonException e)
            {
                tcpClient.Close();
                return false;
            }
            catch (Exception ex)
            {
                tcpClient.Close();
                return false;
            }
        }

        /// <summary>
        /// Checks run only when a configuration exists: mutual authentication (1074), then TLS 1.2
        /// (1070), then at least 256-bit strength (1075). The first failure is reported with
        /// category 300 and returns false; the cipher algorithm is not checked here.
        /// </summary>
        bool IsAuthenticated(SslStream sslStream)
        {
            ErrorReport error = new ErrorReport();
            if (serverConfiguration != null)
            {
                // Check whether stream is mutually authenticated
                if (!sslStream.IsMutuallyAuthenticated)
                {
                    error.ErrorID = 1074;
                    error.ErrCat = 300;
                    if (ErrorReceived != null)
                    {
                        ErrorReceived(error);
                    }
                    return false;
                }
                if (sslStream.SslProtocol != SslProtocols.Tls12)
                {
                    error.ErrorID = 1070;
                    error.ErrCat = 300;
                    if (ErrorReceived != null)
                    {
                        ErrorReceived(error);
                    }
                    return false;
                }
                if (sslStream.CipherStrength < 256)
                {
                    error.ErrCat = 300;
                    error.ErrorID = 1075;
                    if (ErrorReceived != null)
                    {
                        ErrorReceived(error);
                    }
                    return false;
                }
            }
            return true;
        }
    }
}
