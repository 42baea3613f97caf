/*
 * Runs the presence client's ConnectionManager and ConnectionManagerWatcher against an in-process
 * PNServer on loopback and checks what they report. Config builds the plain connection settings,
 * TlsConfig adds the CA and client certificate read from certs/, and TlsServer loads the matching
 * server certificates. Subscribe and Watch then drive one manager or watcher end to end and stop
 * its listener in a finally block, so a failing test does not leave it running. Other tests encode
 * and decode the packets directly, or read the errors the client leaves in the shared
 * ErrorReporter instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using IACustomException;
using PresenceClient;
using SSLMangrComp;
using SSLMangrComp.Packets;
using Xunit;

namespace Security.Tests.Presence
{
    // The PN server is the example's stand-in (PNServer), on 127.0.0.1. The certificates under certs/ were made once
    // with the openssl CLI: ca.cer (the CA the client trusts), server.pfx and client.pfx issued by it, rogue.pfx
    // issued by another CA, valid 2000-2099; selfsigned.pfx issued by itself, valid to 2099; PKCS#12 passphrase "secret".
    public class PresenceTests
    {
        /// <summary>
        /// Resolved from the test assembly's own folder: one level up, then tests/Presence/certs,
        /// so the path does not depend on the current working directory.
        /// </summary>
        private static readonly string Certs = Path.Combine(Path.GetDirectoryName(typeof(PresenceTests).Assembly.Location), "..", "tests", "Presence", "certs");

        /// <summary>
        /// Radio ID to IP address table handed to every PNServer; the tests expect each radio's
        /// notify to carry exactly the address listed here.
        /// </summary>
        private static readonly Dictionary<string, string> Radios = new Dictionary<string, string>
        {
            { "1001", "192.0.2.11" },
            { "1002", "192.0.2.12" }
        };

        /// <summary>
        /// Every test subscribes for the single device "1001" with a 60 expiration; only the
        /// subscription mode, the server port and the connection attempt timeout vary.
        /// </summary>
        private static PNConnectionInfo Config(SubscriptionType mode, int port, int timeout)
        {
            return new PNConnectionInfo
            {
                PNConnectionConfig = new ConnectionConfig
                {
                    PnIp = IPAddress.Loopback,
                    PnPort = port,
                    Expiration = 60,
                    EntityType = EntitiesTypes.DeviceID,
                    EntityValue = "1001",
                    ConnectionAttemptTimeout = timeout,
                    SubscriptionMode = mode
                }
            };
        }

        private static PNConnectionInfo TlsConfig(SubscriptionType mode, int port, int timeout)
        {
            PNConnectionInfo info = Config(mode, port, timeout);
            // The certificates are passed as Base64 text of the file bytes, not as file paths.
            string ca = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Certs, "ca.cer")));
            string client = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Certs, "client.pfx")));
            info.TLSClientConfig = new SecureClientConfiguration { CACertificate = ca, ClientCertificate = client, ClientKeyPassphrase = "secret" };
            // The server-side configuration gets the same CA and client certificate as the client
            // side, so the callback listener presents client.pfx and trusts ca.cer.
            info.TLSServerConfig = new SecureServerConfiguration { CACertificate = ca, ClientCertificate = client, ClientKeyPassphrase = "secret" };
            return info;
        }

        /// <summary>
        /// The subscription is always answered with server.pfx, while notifyCertificate is the one
        /// the server uses when it calls back; passing rogue.pfx or selfsigned.pfx lets a test make
        /// only the callback fail. The last argument is the CA's subject name taken from ca.cer.
        /// </summary>
        private static PNServer TlsServer(string notifyCertificate)
        {
            var certificate = new X509Certificate2(Path.Combine(Certs, "server.pfx"), "secret");
            var notify = new X509Certificate2(Path.Combine(Certs, notifyCertificate), "secret");
            return new PNServer(Radios, certificate, notify, new X509Certificate2(Path.Combine(Certs, "ca.cer")).Subject);
        }

        // subscribes as the program does and stops the manager's listener after
        private static int Subscribe(PNConnectionInfo info, out PresenceNotification presence)
        {
            var manager = new ConnectionManager(info, false);
            presence = new PresenceNotification();
            var error = new ErrorReport();
            try
            {
                // The return value is a RetVal code cast to int, and the tests compare it with
                // RetVal.Success.
                return manager.InitiateConnection(ref presence, ref error);
            }
            finally
            {
                // Runs even when InitiateConnection throws, as it does in the unknown-CA test.
                manager.StopListener();
            }
        }

        [Fact]
        public void UdpSubscriptionAnsweredWithNotifyGivesPresentRadioWithItsIP()
        {
            using (var server = new PNServer(Radios))
            {
                PresenceNotification presence;
                int result = Subscribe(Config(SubscriptionType.Unreliable, server.Port, 5), out presence);

                Assert.Equal((int)RetVal.Success, result);
                Assert.Equal(PresenceState.Present, presence.PresenceState);
                Assert.Equal(RequestEvent.Presence, presence.EventValue);
                Assert.Equal("1001", presence.DeviceId);
                Assert.Equal("192.0.2.11", presence.IPAddr);
                // Exactly one packet must reach the server, and a plain UDP subscription is
                // expected to carry message ID 1.
                Assert.Equal(1, server.Received.Single().MessageID);
            }
        }

        [Fact]
        public void TlsSubscriptionWithClientAndServerCertificatesGivesPresentRadioWithItsIP()
        {
            using (PNServer server = TlsServer("server.pfx"))
            {
                PresenceNotification presence;
                int result = Subscribe(TlsConfig(SubscriptionType.SecureReliable, server.Port, 6), out presence);

                Assert.Equal((int)RetVal.Success, result);
                Assert.Equal(PresenceState.Present, presence.PresenceState);
                Assert.Equal("1001:192.0.2.11", presence.DeviceId + ":" + presence.IPAddr);
                // A secure reliable subscription is expected to carry message ID 3, against 1 for
                // the UDP one.
                Assert.Equal(3, server.Received.Single().MessageID);
            }
        }

        [Fact]
        public void ManagerMadeWhileAnotherWaitsLeavesThatOneItsNotify()
        {
            // Here the test itself plays the PN server: a UDP socket on port 0 gets a free
            // loopback port, and the first manager is pointed at that port.
            using (var pn = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // Makes Receive throw after 10 s instead of blocking the test forever if no
                // subscription arrives.
                pn.Client.ReceiveTimeout = 10000;
                PresenceNotification presence;
                int result = 0;
                var first = new Thread(() => result = Subscribe(Config(SubscriptionType.Unreliable, ((IPEndPoint)pn.Client.LocalEndPoint).Port, 10), out presence));
                first.Start();
                var from = new IPEndPoint(IPAddress.Any, 0);
                // The decoded subscription supplies the dialog ID and radio so that the notify
                // built below matches what the first manager is waiting for.
                Subscription subscription = Subscription.Decode(pn.Receive(ref from));
                Thread.Sleep(500);  // the first manager waits for its notify
                // The second manager is only constructed, not started, and is aimed at port 0; the
                // test checks that merely creating it does not take the notify away from the first
                // one.
                new ConnectionManager(Config(SubscriptionType.Unreliable, 0, 10), false);
                byte[] notify = PNServer.Notify(false, subscription, "192.0.2.11");
                pn.Send(notify, notify.Length, from);

                // The first subscription must finish within 4 s of the notify being sent, and
                // return Success.
                Assert.True(first.Join(4000));
                Assert.Equal((int)RetVal.Success, result);
            }
        }

        // registers a watcher for the given radios as the program does and gives "radio:IP state" of each radio it
        // reports, then cancels the subscriptions and stops its listener
        private static IEnumerable<string> Watch(PNConnectionInfo info, params string[] radios)
        {
            var found = new List<PresenceNotification>();
            var watcher = new ConnectionManagerWatcher { ServerInfo = info };
            watcher.RadioFound += pn => { lock (found) found.Add(pn); };
            try
            {
                watcher.RegisterAsWatcher(radios.ToList());
                // Polls every 100 ms for up to 10 s and stops as soon as one notification per
                // requested radio has arrived. Fewer reports simply yield a shorter list, which
                // the caller's Assert.Equal then rejects.
                for (int waited = 0; waited < 10000 && found.Count < radios.Length; waited += 100)
                    Thread.Sleep(100);

                lock (found)
                    return found.Select(pn => pn.DeviceId + ":" + pn.IPAddr + " " + pn.PresenceState).OrderBy(s => s).ToList();
            }
            finally
            {
                watcher.closePN();  // cancels the subscriptions
                watcher.closePN();  // none left: stops the listener
            }
        }

        [Fact]
        public void WatcherForTwoRadiosRaisesRadioFoundForEachNotify()
        {
            using (PNServer server = TlsServer("server.pfx"))
                Assert.Equal(new[] { "1001:192.0.2.11 Present", "1002:192.0.2.12 Present" }, Watch(TlsConfig(SubscriptionType.Notify, server.Port, 6), "1001", "1002"));
        }

        /// <summary>
        /// The Reliable mode is expected to send its subscriptions over UDP to the plain server and
        /// then receive each notify on the client's TCP listener.
        /// </summary>
        [Fact]
        public void ReliableWatcherSubscribesOverUdpAndTakesEachRadiosNotifyOnItsTcpListener()
        {
            using (var server = new PNServer(Radios))
                Assert.Equal(new[] { "1001:192.0.2.11 Present", "1002:192.0.2.12 Present" }, Watch(Config(SubscriptionType.Reliable, server.Port, 5), "1001", "1002"));
        }

        [Fact]
        public void PacketsRoundTrip()
        {
            byte[] subscribe = new UnreliableSubscriptionPacket(7, 60, EntitiesTypes.DeviceID, "1001", "12").getData();
            Subscription read = Subscription.Decode(subscribe);
            // Round trip of a subscription: message ID 1, dialog 7, expiry 60, device "1001" and
            // events "12" must all come back unchanged after encoding and decoding.
            Assert.Equal(new object[] { (byte)1, (ushort)7, 60, EntitiesTypes.DeviceID, "1001", "12" },
                new object[] { read.MessageID, read.DialogID, read.Expires, read.EntityType, read.Radio, read.Events });

            byte[] data = PNServer.Notify(true, read, "192.0.2.11");
            var notify = Assert.IsType<Notify>(PacketFactory.GetPacket(data, 2));
            // MessageLength is expected to be the packet length minus 2, that is, excluding the
            // two length bytes. A notify carries message ID 4, the subscription's dialog ID and
            // expiry, Accepted state and the event text "Present".
            Assert.Equal(new object[] { (ushort)(data.Length - 2), (byte)4, (ushort)7, SubscriptionState.Accepted, 60u, EntitiesTypes.DeviceID, "1001", "Present" },
                new object[] { notify.MessageLength, notify.MessageID, notify.DialogID, notify.SubscriptionState, notify.Expires, notify.EntityType, notify.Entities, notify.Event });
            // Re-encoding the parsed notify must give back exactly the bytes the server built.
            Assert.Equal(data, notify.getData());

            byte[] keepAlive = new KeepAlive { T = KeepAliveType.Ack, DialogID = 0x0102 }.getData();
            var ack = Assert.IsType<KeepAlive>(PacketFactory.GetPacket(keepAlive, 0));
            Assert.Equal(KeepAliveType.Ack, ack.T);
            // Dialog ID 0x0102 checks that both bytes of the ID survive the round trip.
            Assert.Equal(0x0102, ack.DialogID);
        }

        [Fact]
        public void NotifyWithCertificateFromUnknownCAIsRefusedAndReportedThroughErrorReporter()
        {
            // the PN server takes the subscription with its trusted certificate, then calls back with the other CA's
            using (PNServer server = TlsServer("rogue.pfx"))
            {
                PresenceNotification presence;
                // The refused callback certificate surfaces as a thrown IACommonException from
                // InitiateConnection, not as a non-success return value.
                var refused = Assert.Throws<IACommonException>(() => Subscribe(TlsConfig(SubscriptionType.SecureReliable, server.Port, 4), out presence));
                var reported = new List<ErrorReport>();
                // Collects the reports held by the process-wide ErrorReporter; the assertions
                // below expect exactly one to have been delivered when this call returns.
                ErrorReporter.Instance.SendReportOnError((ref ErrorReport report) => reported.Add(report));

                Assert.Equal(IACommonErrorCode.Ssl_SSLListenerError, refused.ErrorCode);
                // The subscription itself still reaches the server once, with message ID 3, before
                // the callback is refused.
                Assert.Equal(3, server.Received.Single().MessageID);
                Assert.Equal((uint)ErrorCategory.LinkEstablishmentError, reported.Single().ErrCat);
                Assert.Equal((uint)IACommonErrorCode.Ssl_SSLListenerError, reported.Single().ErrorID);
            }
        }

        [Fact]
        public void WatcherRefusesASelfSignedNotifyCertificateAndReportsItThroughErrorReporter()
        {
            using (PNServer server = TlsServer("selfsigned.pfx"))
            {
                // one radio: each subscription clears the report that the one before left
                Assert.Equal(new[] { "1001: Absent" }, Watch(TlsConfig(SubscriptionType.Notify, server.Port, 6), "1001"));
                var reported = new List<ErrorReport>();
                ErrorReporter.Instance.SendReportOnError((ref ErrorReport report) => reported.Add(report));

                // A self-signed callback certificate is expected to be reported in the certificate
                // category, unlike the listener error that the unknown-CA test sees.
                Assert.Equal((uint)ErrorCategory.CertificateError, reported.Single().ErrCat);
                Assert.Equal(1087u, reported.Single().ErrorID);
            }
        }

        [Fact]
        public void NotifyListsItsEntityOnce()
        {
            Subscription read = Subscription.Decode(new UnreliableSubscriptionPacket(7, 60, EntitiesTypes.DeviceID, "1001", "12").getData());
            string[,] parameters = PacketFactory.GetPacket(PNServer.Notify(true, read, "192.0.2.11"), 2).GetAllParameters();

            // The parameter table has one row per parameter, with the value in column 1; the
            // device ID must appear in exactly one row.
            Assert.Single(Enumerable.Range(0, parameters.GetLength(0)), i => parameters[i, 1] == "1001");
        }
    }
}
