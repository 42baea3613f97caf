// Stand-in for the presence notification (PN) server that SSLMangrComp talks to; it is not part of the program.
// It listens on 127.0.0.1, over UDP or over TLS with client certificates, and answers each subscription for a radio
// with a notify packet: present with the radio's IP when the radio is known, absent otherwise. Over UDP the notify
// of an unreliable subscription goes back to the sender, and that of a reliable one goes over TCP to the sender's
// address at the listener port the subscription names; over TLS the server connects to that port and sends it there.
// Cancels (expiry 0) get no answer. Dispose stops it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Mono.Security.Interface;
using SSLMangrComp.Packets;

namespace PresenceClient
{
    public sealed class PNServer : IDisposable
    {
        // the server asks for AES-256 (the client refuses less), which only Mono's own TLS settings can choose
        private static readonly CipherSuiteCode[] Aes256Suites =
        {
            CipherSuiteCode.TLS_ECDHE_RSA_WITH_AES_256_GCM_SHA384,
            CipherSuiteCode.TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA,
            CipherSuiteCode.TLS_RSA_WITH_AES_256_CBC_SHA
        };

        private readonly IDictionary<string, string> radios;
        private readonly UdpClient udp;
        private readonly TcpListener listener;
        private readonly X509Certificate2 certificate;
        private readonly X509Certificate2 notifyCertificate;
        private readonly string clientIssuer;
        private readonly Thread thread;
        private volatile bool stopped;

        /// <summary>Subscriptions received, in order.</summary>
        public List<Subscription> Received { get; } = new List<Subscription>();

        /// <summary>UDP server: radios maps each known radio ID to its IP address.</summary>
        public PNServer(IDictionary<string, string> radios)
        {
            this.radios = radios;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            thread = Start(ServeUdp);
        }

        /// <summary>TLS server with its certificate, the one it presents when it sends a notify, and the issuer it asks of clients.</summary>
        public PNServer(IDictionary<string, string> radios, X509Certificate2 certificate, X509Certificate2 notifyCertificate, string clientIssuer)
        {
            this.radios = radios;
            this.certificate = certificate;
            this.notifyCertificate = notifyCertificate;
            this.clientIssuer = clientIssuer;
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            thread = Start(ServeTls);
        }

        public int Port
        {
            get { return ((IPEndPoint)(udp != null ? udp.Client.LocalEndPoint : listener.LocalEndpoint)).Port; }
        }

        public void Dispose()
        {
            stopped = true;
            if (udp != null) udp.Close();
            if (listener != null) listener.Stop();
            thread.Join(5000);
        }

        private Thread Start(ThreadStart serve)
        {
            var t = new Thread(serve) { IsBackground = true, Name = "PNServer" };
            t.Start();
            return t;
        }

        private void ServeUdp()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (!stopped)
            {
                byte[] data;
                try { data = udp.Receive(ref from); }
                catch (Exception) { return; }
                Subscription subscription = Take(data);
                if (subscription != null && subscription.MessageID == 3)
                {
                    // reliable: the notify goes over TCP; a listener that is gone gets none
                    try { SendNotify(from.Address, subscription); }
                    catch (Exception) { }
                }
                else if (subscription != null)
                {
                    byte[] notify = Notify(false, subscription, AddressOf(subscription.Radio));
                    udp.Send(notify, notify.Length, from);
                }
            }
        }

        private void ServeTls()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                try
                {
                    using (client)
                    using (SslStream ssl = Open(client.GetStream(), certificate))
                    {
                        ssl.AuthenticateAsServer(certificate, true, SslProtocols.Tls | SslProtocols.Tls12, false);
                        var buffer = new byte[1024];
                        int n;
                        while ((n = ssl.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            var data = new byte[n];
                            Array.Copy(buffer, data, n);
                            Subscription subscription = Take(data);
                            if (subscription != null)
                                SendNotify(((IPEndPoint)client.Client.RemoteEndPoint).Address, subscription);
                        }
                    }
                }
                catch (Exception)
                {
                    // refused handshake or connection closed by the client: wait for the next one
                }
            }
        }

        // the subscription to answer, or null for a cancel
        private Subscription Take(byte[] data)
        {
            Subscription subscription = Subscription.Decode(data);
            lock (Received) Received.Add(subscription);
            return subscription.Expires == 0 ? null : subscription;
        }

        // over TLS when this is the TLS server, over plain TCP when it is the UDP one
        private void SendNotify(IPAddress address, Subscription subscription)
        {
            byte[] notify = Notify(true, subscription, AddressOf(subscription.Radio));
            using (var client = new TcpClient(address.ToString(), subscription.Port))
            {
                if (udp != null)
                {
                    client.GetStream().Write(notify, 0, notify.Length);
                    return;
                }
                using (SslStream ssl = Open(client.GetStream(), notifyCertificate))
                {
                    ssl.AuthenticateAsClient(address.ToString(), new X509CertificateCollection { notifyCertificate }, SslProtocols.Tls | SslProtocols.Tls12, false);
                    ssl.Write(notify, 0, notify.Length);
                }
            }
        }

        // Mono asks the selection callback for the server's certificate too: own is the one this side presents
        private SslStream Open(Stream inner, X509Certificate2 own)
        {
            var settings = new MonoTlsSettings
            {
                EnabledCiphers = Aes256Suites,
                // a stand-in: it takes any certificate of the client
                RemoteCertificateValidationCallback = (host, cert, chain, errors) => true,
                ClientCertificateSelectionCallback = (host, local, remote, issuers) => own,
                ClientCertificateIssuers = new[] { clientIssuer }
            };
            return MonoTlsProviderFactory.GetProvider().CreateSslStream(inner, false, settings).SslStream;
        }

        private string AddressOf(string radio)
        {
            string ip;
            return radios.TryGetValue(radio, out ip) ? ip : null;
        }

        /// <summary>Notify for a subscription, present at ip or absent (null): message 4 with a length in front
        /// over TCP/TLS, message 2 over UDP.</summary>
        public static byte[] Notify(bool reliable, Subscription subscription, string ip)
        {
            bool present = ip != null;
            var packet = new MemoryStream();
            packet.WriteByte((byte)(reliable ? 4 : 2));
            packet.Write(BitConverter.GetBytes(subscription.DialogID), 0, 2);
            Tlv(packet, AttributeTypes.SubscriptionState, new byte[] { (byte)SubscriptionState.Accepted });
            Tlv(packet, AttributeTypes.Expires, BitConverter.GetBytes(subscription.Expires));
            Tlv(packet, (AttributeTypes)subscription.EntityType, Encoding.Unicode.GetBytes(subscription.Radio));
            Tlv(packet, AttributeTypes.Event, Encoding.Unicode.GetBytes(present ? "1" : "2"));
            if (present)
                Tlv(packet, AttributeTypes.IPv4, Encoding.Unicode.GetBytes(ip));
            Tlv(packet, AttributeTypes.Presence, Encoding.Unicode.GetBytes(present ? "1" : "2"));
            if (!reliable)
                return packet.ToArray();
            var framed = new MemoryStream();
            framed.Write(BitConverter.GetBytes((ushort)packet.Length), 0, 2);
            packet.WriteTo(framed);
            return framed.ToArray();
        }

        private static void Tlv(MemoryStream packet, AttributeTypes tag, byte[] value)
        {
            packet.WriteByte((byte)tag);
            packet.WriteByte((byte)value.Length);
            packet.Write(value, 0, value.Length);
        }
    }

    /// <summary>A subscription as the PN server reads it.</summary>
    public sealed class Subscription
    {
        public byte MessageID;
        public ushort DialogID;
        public int Expires = -1;
        public int Port;
        public EntitiesTypes EntityType;
        public string Radio;
        public string Events;

        public static Subscription Decode(byte[] data)
        {
            var subscription = new Subscription { MessageID = data[0], DialogID = BitConverter.ToUInt16(data, 1) };
            for (int i = 3; i + 1 < data.Length; i += 2 + data[i + 1])
            {
                switch ((AttributeTypes)data[i])
                {
                    case AttributeTypes.Expires: subscription.Expires = BitConverter.ToInt32(data, i + 2); break;
                    case AttributeTypes.PortNumber: subscription.Port = BitConverter.ToInt32(data, i + 2); break;
                    case AttributeTypes.Event: subscription.Events = Encoding.Unicode.GetString(data, i + 2, data[i + 1]); break;
                    default:
                        subscription.EntityType = (EntitiesTypes)data[i];
                        subscription.Radio = Encoding.Unicode.GetString(data, i + 2, data[i + 1]);
                        break;
                }
            }
            return subscription;
        }
    }
}
