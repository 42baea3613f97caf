  /*
   * Opens a TLS 1.2 client connection through the OpenSSL wrapper to the address and port in the
   * connection info, then writes data over it. Connect loads the CA and the client certificate
   * from Base64 text in the TLS client configuration and authenticates with the callbacks
   * ValidateRemoteCert and clientCertificateSelectionCallback. After the handshake it refuses the
   * connection unless it is mutually authenticated, TLS 1.2, at least 256-bit and the AES-256-CTR
   * cipher. The TcpClient and SslStream fields are shared: Connect must succeed before WriteData,
   * and ShutdownClient clears the stream so that Connect can open a new one.
   */
  using System;
  using System.Net;
  using System.Net.Sockets;
  using OpenSSL;
  using OpenSSL.X509;
  using OpenSSL.Core;
  using IACustomException;
  using SSLMangrComp.Packets;
  using SSLMangrComp.Connectors;

  namespace SSLMangrComp.ConnectionLayer
  {
      class TLSClientWatcher : IClientWatcher
      {
          /// <summary>
          /// Connect sets client and sslStream, and WriteData uses them; a non-null sslStream marks
          /// an open connection.
          /// </summary>
          TcpClient client;
          SslStream sslStream;
          SecureClientConfiguration clientConfig;

          public TLSClientWatcher()
          {
          }
          public void Connect(PNConnectionInfo connInfo)
          {
              IPAddress pnIPAddress = connInfo.PNConnectionConfig.PnIp;
              int portNumber = connInfo.PNConnectionConfig.PnPort;
              // The configuration is stored before the check below, so a call made while connected
              // still replaces clientConfig but keeps the open stream.
              clientConfig = connInfo.TLSClientConfig;
              if (sslStream != null)
              {
                  return;
              }

              try
              {
                  X509Certificate certificateAuthority = null;
                  X509List localcerts = new X509List();
                  // CACertificate holds the CA certificate as Base64 text of DER bytes.
                  if ((clientConfig.CACertificate != null) && (clientConfig.CACertificate != string.Empty))
                  {
                      certificateAuthority = X509Certificate.FromDER(new BIO(System.Convert.FromBase64String(clientConfig.CACertificate)));
                  }
                  // A client certificate is loaded only when both the Base64 PKCS#12 bundle and
                  // its passphrase are non-empty; otherwise localcerts stays empty.
                  if ((null != clientConfig.ClientCertificate) && (null != clientConfig.ClientKeyPassphrase)
                      && (clientConfig.ClientCertificate != string.Empty) && (clientConfig.ClientKeyPassphrase != string.Empty))
                  {
                      X509Certificate clientPrivateKey = X509Certificate.FromPKCS12(new BIO(System.Convert.FromBase64String(clientConfig.ClientCertificate)), clientConfig.ClientKeyPassphrase);
                      localcerts.Add(clientPrivateKey);
                  }
                  client = new TcpClient(pnIPAddress.ToString(), portNumber);
                  // With false, closing the SslStream also closes the network stream. The two
                  // callbacks check the server certificate and pick the client certificate during
                  // the handshake.
                  sslStream = new SslStream(client.GetStream(), false,
                      new RemoteCertificateValidationHandler(ValidateRemoteCert),
                      new LocalCertificateSelectionHandler(clientCertificateSelectionCallback));
                  // CipherSuites is an OpenSSL cipher list string that limits which ciphers the
                  // handshake can agree on.
                  sslStream.SetCipherList(clientConfig.CipherSuites);
                  // The server is named by its IP address text, and the CA's PEM forms the chain
                  // that the server is checked against.
                  sslStream.AuthenticateAsClient(pnIPAddress.ToString(), localcerts, new X509Chain(certificateAuthority.PEM), SslProtocols.Tls12, SslStrength.All, false);
                  // Check whether stream is mutually authenticated
                  if (!sslStream.IsMutuallyAuthenticated)
                  {
                      // Each check closes the client and then throws its own error code, so the
                      // caller can tell which requirement the connection missed.
                      ShutdownClient();
                      throw new IACommonException(IACommonErrorCode.TLSDualModeNotUsedException);
                  }
                  if (sslStream.SslProtocol != SslProtocols.Tls12)
                  {
                      ShutdownClient();
                      throw new IACommonException(IACommonErrorCode.TLS1NotEnabledException);
                  }
                  // Check whether strength is negotiated with 256-bit encryption strength
                  if (sslStream.CipherStrength < 256)
                  {
                      ShutdownClient();
                      throw new IACommonException(IACommonErrorCode.TLS256BitNotEnabledException);
                  }
                  if (sslStream.CipherAlgorithm != CipherAlgorithmType.Aes256Ctr)
                  {
                      ShutdownClient();
                      throw new IACommonException(IACommonErrorCode.TLSAESNotEnabledException);
                  }
              }
              catch (IACommonException iacommonException)
              {
                  // Rethrows the codes from the checks above so that the general catch below does
                  // not wrap them as a generic connection error.
                  throw iacommonException;
              }
              catch (Exception e)
              {
                  // Any other failure, such as bad Base64 or a refused TCP connect, closes the
                  // client and is wrapped in the generic TLS connection code.
                  ShutdownClient();
                  throw new IACommonException(IACommonErrorCode.TLSConnectionGenericException, e);
              }
          }

          public void ShutdownClient()
          {
              try
              {
                  // Clearing sslStream lets a later Connect build a new connection, and errors
                  // while closing are ignored so this can run on failure paths.
                  if (sslStream != null)
                  {
                      sslStream = null;
                  }
                  if (client != null)
                  {
                      client.Close();
                  }
              }
              catch
              {
                  //do nothing
              }
          }

          public void WriteData(byte[] dataToWrite)
          {
              // Writes the whole buffer. Without a connection it throws the write error code, and
              // when the write itself fails it throws the same code with the cause as the inner
              // exception.
              if (sslStream != null)
              {
                  try
                  {
                      sslStream.Write(dataToWrite, 0, dataToWrite.Length);
                  }
                  catch (Exception ex)
                  {
                      throw new IACommonException(IACommonErrorCode.TLSMessageWriteException, ex);
                  }
              }
              else
              {
                  throw new IACommonException(IACommonErrorCode.TLSMessageWriteException);
              }
          }

          public bool ValidateRemoteCert(object obj, X509Certificate cert, X509Chain chain, int depth, VerifyResult result)
          {
              // Maps OpenSSL's verify result for a certificate at the given chain depth. X509_V_OK
              // accepts; the not-yet-valid, expired and self-signed leaf errors throw their own
              // codes; every other result, the CRL and out-of-memory cases included, returns
              // false.
              bool validate = false;
              switch (result)
              {
                  case VerifyResult.X509_V_OK:
                      validate = true;
                      break;
                  case VerifyResult.X509_V_ERR_CERT_NOT_YET_VALID:
                  case VerifyResult.X509_V_ERR_ERROR_IN_CERT_NOT_BEFORE_FIELD:
                      validate = false;
                      throw new IACommonException(IACommonErrorCode.TLSCertificateVerificationException1);
                  case VerifyResult.X509_V_ERR_CERT_HAS_EXPIRED:
                  case VerifyResult.X509_V_ERR_ERROR_IN_CERT_NOT_AFTER_FIELD:
                      validate = false;
                      throw new IACommonException(IACommonErrorCode.TLSCertificateVerificationException2);
                  case VerifyResult.X509_V_ERR_DEPTH_ZERO_SELF_SIGNED_CERT:
                      validate = false;
                      throw new IACommonException(IACommonErrorCode.TLSCertificateVerificationException3);
                  case VerifyResult.X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT:
                  case VerifyResult.X509_V_ERR_SELF_SIGNED_CERT_IN_CHAIN:
                  case VerifyResult.X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT_LOCALLY:
                  case VerifyResult.X509_V_ERR_UNABLE_TO_VERIFY_LEAF_SIGNATURE:
                  case VerifyResult.X509_V_ERR_CERT_UNTRUSTED:
                      validate = false;
                      break;

                  case VerifyResult.X509_V_ERR_CRL_NOT_YET_VALID:
                  case VerifyResult.X509_V_ERR_CRL_HAS_EXPIRED:
                  case VerifyResult.X509_V_ERR_ERROR_IN_CRL_LAST_UPDATE_FIELD:
                  case VerifyResult.X509_V_ERR_ERROR_IN_CRL_NEXT_UPDATE_FIELD:
                  case VerifyResult.X509_V_ERR_OUT_OF_MEM:
                      break;
              }

              return validate;
          }

          public X509Certificate clientCertificateSelectionCallback(object sender, string targetHost, X509List localCerts, X509Certificate remoteCert, string[] acceptableIssuers)
          {
              // For each issuer the server accepts, in order, takes the first local certificate
              // with that issuer. A match for a later issuer replaces an earlier one, and null
              // comes back when nothing matches.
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
                  // Each pass disposes its name object, which wraps a native OpenSSL name.
                  issuerName.Dispose();
              }
              return certificateSelected;
          }

          public bool CheckCert(X509Certificate cert, X509Chain chain)
          {
              // Returns true when cert equals, by the == operator, one of the certificates in
              // chain, and false when either is null.
              bool check = false;

              if ((cert != null) && (chain != null))
              {
                  foreach (X509Certificate item in chain)
                  {
                      if (cert == item)
                      {
                          check = true;
                          break;
                      }
                  }
              }
              return check;
          }
      }
  }
