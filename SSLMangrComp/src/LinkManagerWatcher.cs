/*
 * Keeps event subscriptions to a remote peer and runs a local listener for what the peer sends
 * back. StartListener picks a client connector and a listener by the configured subscription mode,
 * starts the listener if needed and records its port. Subscribe then builds a packet with that
 * port and a free dialog ID, sends it, and keeps it in the active list until a cancel removes it.
 * Sent packets, incoming packets and listener errors all reach callers through two events.
 * serverInfo must be set before StartListener, and StartListener must run before any send, connect
 * or close.
 */
using System;
using System.Collections.Generic;
using SSLMangrComp.Connectors;
using SSLMangrComp.Packets;
using IACustomException;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using SSLMangrComp.ConnectionLayer;

namespace SSLMangrComp
{
    public class LinkManagerWatcher
    {
        private IClientWatcher clientConnector;
        /// <summary>
        /// Static, so every instance shares one listener; shutting it down from one instance stops
        /// it for all of them.
        /// </summary>
        private static IServerWatcher serverListener;
        /// <summary>
        /// Records which listener this instance has already registered its handlers on, so
        /// StartListener registers them only once per listener object.
        /// </summary>
        private IServerWatcher registeredListener;

        public event LinkManagerWatcher.PacketSendOrRecievedHandle PacketSentOrRecived;
        public event LinkManagerWatcher.ErrorRecievedHandle ErrorReceived;

        /// <summary>
        /// Set from the listener in StartListener and written into each new subscription packet; it
        /// stays 0 until then.
        /// </summary>
        private int _PCPortNumber = 0;
        private List<PacketBase> m_activeSubscriptionList = new List<PacketBase>();
        private List<ushort> m_dialogIDList = new List<ushort>();
        private IPAddress inboundIPAddress = IPAddress.Parse("127.0.0.01");

        /// <summary>
        /// Returns the live list, not a copy, so a caller's edits change dialog-ID allocation and
        /// what the cancel methods send.
        /// </summary>
        public List<PacketBase> ActiveSubscriptionList
        {
            get { return (m_activeSubscriptionList); }
        }

        public PNConnectionInfo serverInfo
        {
            get;
            set;
        }

        private SubscriptionType Mode
        {
            get { return serverInfo.PNConnectionConfig.SubscriptionMode; }
        }

        public LinkManagerWatcher()
        {
        }

        /// <summary>
        /// Clears the active list without sending any cancels. A listener stopped here is replaced
        /// by a new one on the next StartListener, which registers handlers again because it is a
        /// different object.
        /// </summary>
        public void shutDownListen()
        {
            m_activeSubscriptionList.Clear();

            if (serverListener != null && serverListener.IsServerRunning())
            {
                serverListener.ShutdownServer();
            }
        }

        public void Subscribe(string events)
        {
            string signature = this.GetType().ToString() + ":Subscribe";
            ErrorReport er = new ErrorReport();

            // The packet joins the active list before sending, which reserves its dialog ID; each
            // catch below removes it again and so frees the ID.
            SubscriptionPacket packet = CreateSubscription(serverInfo.PNConnectionConfig, events);

            try
            {
                // Writes on the connection opened by ClientConnect. Failures are not thrown; they
                // are reported through ErrorReceived with category Interface and an ID chosen by
                // exception type.
                SendSubscription(packet);
            }
            catch (ArgumentException)
            {
                er.ErrCat = Convert.ToUInt32(ErrorCategory.Interface);
                er.ErrorID = (uint)ErrorID.ArgumentException;
                m_activeSubscriptionList.Remove(packet);

                if (ErrorReceived != null)
                {
                    ErrorReceived(er);
                }
            }
            catch (SocketException)
            {
                er.ErrCat = Convert.ToUInt32(ErrorCategory.Interface);
                er.ErrorID = (uint)ErrorID.SocketException;
                m_activeSubscriptionList.Remove(packet);

                if (ErrorReceived != null)
                {
                    ErrorReceived(er);
                }
            }
            catch (Exception)
            {
                er.ErrCat = Convert.ToUInt32(ErrorCategory.Interface);
                er.ErrorID = (uint)ErrorID.General_SubscribeFailure;
                m_activeSubscriptionList.Remove(packet);

                if (ErrorReceived != null)
                {
                    ErrorReceived(er);
                }
            }
        }

        private SubscriptionPacket CreateSubscription(ConnectionConfig PNInfo, string events)
        {
            SubscriptionPacket packet = new ReliableSubscriptionPacket(CreateNewDialogID(), _PCPortNumber, PNInfo.Expiration, PNInfo.EntityType, PNInfo.EntityValue, events);
            packet.Type = PNInfo.SubscriptionMode;

            m_activeSubscriptionList.Add(packet);
            return packet;
        }

        public void CancelAllSubscriptions()
        {
            List<PacketBase> existingSubscriptionList = new List<PacketBase>();

            // Sends a cancel for each active subscription and pauses 1750 ms after each, so 4
            // subscriptions take about 7 s. Removal waits for the second loop because changing a
            // List during a foreach throws InvalidOperationException; if any send throws, nothing
            // is removed.
            foreach (SubscriptionPacket pkt in m_activeSubscriptionList)
            {
                SubscriptionPacket cancelSubscription = pkt.CreateCancelSubscription();
                SendSubscription(cancelSubscription);
                System.Threading.Thread.Sleep(1750);
                existingSubscriptionList.Add(pkt);
            }

            foreach (SubscriptionPacket pkt in existingSubscriptionList)
            {
                m_activeSubscriptionList.Remove(pkt);
            }

        }

        public void CancelExistingSubscription(List<string> RadioList)
        {
            List<PacketBase> existingSubscriptionList = new List<PacketBase>();

            foreach (SubscriptionPacket pkt in m_activeSubscriptionList)
            {
                // Matches on EntityValue. The cast below holds for packets made by
                // CreateSubscription, since that method only creates ReliableSubscriptionPacket.
                if (RadioList.Contains(pkt.EntityValue))
                {
                    SubscriptionPacket cancelSubscription = ((ReliableSubscriptionPacket)pkt).CreateCancelSubscription(); ;
                    SendSubscription(cancelSubscription);
                    System.Threading.Thread.Sleep(1750);
                    existingSubscriptionList.Add(pkt);
                }
            }

            foreach (SubscriptionPacket pkt in existingSubscriptionList)
            {
                m_activeSubscriptionList.Remove(pkt);
            }
        }

        private void SendSubscription(SubscriptionPacket packet, IPAddress PNip, int PNport)
        {
            string signature = this.GetType().ToString() + ":SendSubscription";

            // Opens a connection for this one write and closes it in finally, whether or not the
            // write succeeds. Argument and socket errors are rethrown wrapped in
            // IACommonException.
            try
            {
                clientConnector.Connect(serverInfo);
                clientConnector.WriteData(packet.getData());
            }
            catch (ArgumentException ae)
            {
                throw new IACommonException((IACommonErrorCode)ErrorID.ArgumentException, ae);
            }
            catch (SocketException se)
            {
                throw new IACommonException((IACommonErrorCode)ErrorID.SocketException, se);
            }
            finally
            {
                clientConnector.ShutdownClient();
            }

            // Cleared so that handlers of PacketSentOrRecived, which also receive incoming
            // packets, can tell this packet was sent.
            packet.IsPacketRecived = false;

            if (PacketSentOrRecived != null)
            {
                PacketSentOrRecived(packet);
            }
        }

        private void SendSubscription(SubscriptionPacket packet)
        {
            // Neither connects nor closes; errors propagate to the caller.
            clientConnector.WriteData(packet.getData());

            packet.IsPacketRecived = false;

            if (PacketSentOrRecived != null)
            {
                PacketSentOrRecived(packet);
            }
        }

        public void ClientConnect()
        {
            clientConnector.Connect(serverInfo);
        }

        public void ClientClose()
        {
            clientConnector.ShutdownClient();
        }

        private void handleIncomingPacket(PacketBase pb)
        {
            if (PacketSentOrRecived != null)
            {
                PacketSentOrRecived(pb);
            }
        }

        private void handleIncomingError(ErrorReport Er)
        {
            if (ErrorReceived != null)
            {
                ErrorReceived(Er);
            }
        }

        public void StartListener()
        {
            // Notify uses a TLS client and listener; Reliable uses a UDP client with a TCP
            // listener. Only these two modes create a connector.
            if (Mode == SubscriptionType.Notify)
            {
                clientConnector = new TLSClientWatcher();

                // A new listener is made only when none exists or the shared one has stopped, so a
                // running listener started by another instance is reused.
                if (serverListener == null || serverListener.IsServerRunning() == false)
                {
                    serverListener = new TLSServerWatcher();
                }

                if (registeredListener != serverListener)
                {
                    serverListener.RegisterIncomingPacketHandler(new PacketRecivedHandle(handleIncomingPacket));
                    serverListener.RegisterIncomingErrorHandler(new ErrorReceivedHandle(handleIncomingError));
                    registeredListener = serverListener;
                }
            }
            else if (Mode == SubscriptionType.Reliable)
            {
                clientConnector = new UDPClientConnector();

                if (serverListener == null || serverListener.IsServerRunning() == false)
                {
                    serverListener = new TCPServerListener();
                }

                if (registeredListener != serverListener)
                {
                    serverListener.RegisterIncomingPacketHandler(new PacketRecivedHandle(handleIncomingPacket));
                    serverListener.RegisterIncomingErrorHandler(new ErrorReceivedHandle(handleIncomingError));
                    registeredListener = serverListener;
                }
            }

            if (serverListener.IsServerRunning() == false)
            {
                serverListener.StartListener(serverInfo);
            }

            _PCPortNumber = serverListener.getPortNumber();
        }

        /// <summary>
        /// Returns the lowest ID from 1 to 65534 that no active packet uses, scanning the whole
        /// list for each candidate; for example, active IDs 1, 2 and 4 give 3. Returns 0 when all
        /// of them are taken.
        /// </summary>
        private ushort CreateNewDialogID()
        {
            const ushort MAX = 65535;

            for (ushort i = 1; i < MAX; i++)
            {
                int idIndex = 0;

                for (; idIndex < m_activeSubscriptionList.Count && (m_activeSubscriptionList[idIndex].DialogID != i) ; idIndex++) ;

                if (idIndex >= m_activeSubscriptionList.Count)
                {
                    return i;
                }
            }

            return 0;
        }

        public delegate void PacketSendOrRecievedHandle(PacketBase packet);
        public delegate void ErrorRecievedHandle(ErrorReport errorReport);
    }

}
