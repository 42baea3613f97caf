// Example for SSLMangrComp: asks the PN server named in the configuration whether radio 1001 is present and
// prints the PresenceNotification. The PN server is the stand-in of PNServer.cs, started here on 127.0.0.1.
//   mono PresenceClient.exe               subscription over UDP
//   mono PresenceClient.exe tls <folder>  subscription over mutually authenticated TLS; the folder holds ca.cer
//                                         and the PKCS#12 files server.pfx and client.pfx (passphrase "secret")
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using IACustomException;
using SSLMangrComp;
using SSLMangrComp.Packets;

namespace PresenceClient
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The PN server knows only radio "1001", the same value the subscription names as
            // EntityValue, so its notify reports the radio as present with IP 192.0.2.11.
            var radios = new Dictionary<string, string> { { "1001", "192.0.2.11" } };
            // TLS is used only with exactly two arguments, the first being "tls"; "tls" alone or
            // any other arguments fall back to UDP.
            bool tls = args.Length == 2 && args[0] == "tls";
            // Over UDP, the PN server sends the notify of an Unreliable subscription back to the
            // sender; a SecureReliable one over TLS gets its notify through a TLS connection the
            // server opens to the listener port the subscription names.
            var info = new PNConnectionInfo
            {
                PNConnectionConfig = new ConnectionConfig
                {
                    PnIp = IPAddress.Loopback,
                    Expiration = 60,
                    EntityType = EntitiesTypes.DeviceID,
                    EntityValue = "1001",
                    ConnectionAttemptTimeout = 6,
                    SubscriptionMode = tls ? SubscriptionType.SecureReliable : SubscriptionType.Unreliable
                }
            };
            PNServer server;
            if (tls)
            {
                // The CA and client certificates are handed over as Base64 text of the file bytes,
                // while the server's certificate is loaded straight from server.pfx with the
                // passphrase.
                string ca = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(args[1], "ca.cer")));
                string client = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(args[1], "client.pfx")));
                var serverCertificate = new X509Certificate2(Path.Combine(args[1], "server.pfx"), "secret");
                info.TLSClientConfig = new SecureClientConfiguration { CACertificate = ca, ClientCertificate = client, ClientKeyPassphrase = "secret" };
                info.TLSServerConfig = new SecureServerConfiguration { CACertificate = ca, ClientCertificate = client, ClientKeyPassphrase = "secret" };
                // The server presents server.pfx both when it accepts the subscription and when it
                // connects back with the notify, and it asks clients for the CA's subject as
                // issuer.
                server = new PNServer(radios, serverCertificate, serverCertificate, new X509Certificate2(Path.Combine(args[1], "ca.cer")).Subject);
            }
            else
            {
                server = new PNServer(radios);
            }

            using (server)
            {
                // The server binds port 0, so its real port is known only after construction and
                // must be set before InitiateConnection.
                info.PNConnectionConfig.PnPort = server.Port;
                var manager = new ConnectionManager(info, false);
                var presence = new PresenceNotification();
                var error = new ErrorReport();
                try
                {
                    int result = manager.InitiateConnection(ref presence, ref error);
                    Console.WriteLine("result {0}: radio {1} {2}, event {3}, IP {4}", (RetVal)result, presence.DeviceId, presence.PresenceState, presence.EventValue, presence.IPAddr);
                    // Exit code 0 on RetVal.Success, 1 on any other result, 2 on an
                    // IACommonException.
                    return result == (int)RetVal.Success ? 0 : 1;
                }
                catch (IACommonException e)
                {
                    Console.WriteLine("error {0}", e.ErrorCode);
                    return 2;
                }
                finally
                {
                    // The listener is stopped in finally on every path, before the using block
                    // disposes the server.
                    manager.StopListener();
                }
            }
        }
    }
}
