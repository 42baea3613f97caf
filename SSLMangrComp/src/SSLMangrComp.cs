using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading;
using SSLMangrComp.Packets;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using SSLMangrComp.Connectors;
using SSLMangrComp.ConnectionLayer;
using IACustomException;

namespace SSLMangrComp
{
    #region LinkManager Class
    // Link manager class
    public class LinkManager
    {
        // handle for subscription attempt events
        public delegate void PacketSendOrRecievedHandle(PacketBase packet);

        // delegate for error hanler
        public delegate void ErrorRecievedHandle(ErrorReport errorReport);

        // events
        public event PacketSendOrRecievedHandle PacketSentOrRecived;
        public event ErrorRecievedHandle ErrorReceived;

        // list of all active subscriptions
        public List<PacketBase> ActiveSubscriptionList { get { return m_activeSubscriptionList; } }
        private List<PacketBase> m_activeSubscriptionList = new List<PacketBase>();

        // list of Active Dialog ids (generated and incoming)
        private List<UInt16> m_dialogIDList = new List<UInt16>();

        // communication mode engines
        private IClientConnector m_TLSclientConnector      = new TLSClientConnector();
        private IServerListener  m_TLSServerListener       = new TLSServerListener();
        private IClientServerConnector m_UDPConnector      = new UDPCConnector();
        // secure port number for Legacy Mode
        private int m_securePortNumber;

        private IPAddress inboundIPAddress = new IPAddress(new byte[] {127, 0, 0, 1 } );

        public LinkManager()
        {
            // register the unreliable incoming packet handler
            m_UDPConnector.RegisterIncomingPacketHandler(handleIncomingPacket);
            m_UDPConnector.RegisterIncomingErrorHandler(handleIncomingError);
            m_TLSServerListener.RegisterIncomingPacketHandler(handleIncomingPacket);
            m_TLSServerListener.RegisterIncomingErrorHandler(handleIncomingError);
        }

        // set Timeout
        public void SetTimeOut(int TimeoutDurationInSeconds, ReportOnError_CallBack errorCallBack)
        {
            (m_UDPConnector as UDPCConnector).ErrorCallback = errorCallBack;
            m_UDPConnector.SetTimeOutVal(TimeoutDurationInSeconds);
        }

        /// <summary>
        /// Subscribe as a consumer with PN
        /// Express mode 
        /// </summary>
        /// <param name="expiry">Expiry in seconds -1 of infinite</param>
        /// <param name="entitiesType">Type of entities</param>
        /// <param name="entitieValues">Values of entities as CSV. Empty string if none</param>
        /// <param name="events">Events as CSV.  Empty string if none</param>
        /// <param name="UDPPort">port number to use</param>
        /// <param name="type">Reliablity of the subscription</param>
        /// <param name="ipAddress">IP address of the server</param>
        public void Subscribe(int expiry, EntitiesTypes entitiesType, string entitieValues, string events, SubscriptionType type, IPAddress ipAddress, int UDPPort)
        {
            SubscriptionPacket packet = null;

            //Express mode
            if (type == SubscriptionType.Unreliable)
            {
                m_UDPConnector.StartListner(0);
                packet = new UnreliableSubscriptionPacket(CreateNewDialogID(), expiry, entitiesType, entitieValues, events);
            }
            
            // set this type
            packet.Type = type;

            // add the subscription packet to the subscription list
            m_activeSubscriptionList.Add(packet);

            // send the subscription packet
            try
            {
                SendSubscription(packet, ipAddress, UDPPort);
            }
            catch (ArgumentException argEx)
            {
                // throw CPM exception
                throw new IACommonException(IACommonErrorCode.IA_NW_INVALID_IP_ADDRESS, argEx);
            }
            catch (SocketException socEx)
            {
                // throw the CPM exception
                throw new IACommonException(IACommonErrorCode.IA_NW_SOCKET_FAILURE, socEx);
            }
            catch (Exception ex)
            {
                // throw CPM exception
                throw new IACommonException(IACommonErrorCode.IA_PN_SUBSCRIPTION_FAILED, ex);
            }
        }

        /// <summary>
        /// Shut down the listener used by the given subscription type
        /// </summary>
        /// <param name="type"></param>
        public void shutDownListen(SubscriptionType type)
        {

            if (type == SubscriptionType.SecureReliable)
            {
                this.m_TLSServerListener.ShutdownServer();
            }
            else if (type == SubscriptionType.Unreliable)
            {
                this.m_UDPConnector.ShutdownServer();
            }
        }
        // Subscribe as a consumer with PN
        // Legacy mode with reliable trasport (TLS)
        /// <summary>
        /// Subscribe as a consumer with PN
        /// Legacy mode allows for both reliable and unreliable trasport
        /// </summary>
        /// <param name="expiry">Expiry in seconds -1 of infinite</param>
        /// <param name="entitiesType">Type of entities</param>
        /// <param name="entitieValues">Values of entities as CSV. Empty string if none</param>
        /// <param name="events">Events as CSV.  Empty string if none</param>
        /// <param name="type">Reliablity of the subscription</param>
        /// <param name="ipAddress">IP address of the server</param>
        /// <param name="port">port number to use</param>
        /// <param name="isDisconnectClient">By default client is connected to server unless this flag is true</param>
        public void Subscribe(int expiry, EntitiesTypes entitiesType, string entitieValues, string events, SubscriptionType type, IPAddress ipAddress, int port, bool isDisconnectClient, SecureClientConfiguration secureClientConfig, SecureServerConfiguration secureServerConfig)
        {
            string source = GetType().ToString();
            source += ":Subscribe";
            SubscriptionPacket packet = null;

            // if the service is reliable
            if (type == SubscriptionType.SecureReliable)
            {
                // Express Mode, listen for PN
                inboundIPAddress = ipAddress;
                if (m_TLSServerListener.IsServerRunning() == false)
                {
                    StartConnection(type, secureServerConfig);
                }
                packet = new ReliableSubscriptionPacket(CreateNewDialogID(), m_securePortNumber, expiry, entitiesType, entitieValues, events);
            }

            // set this type
            packet.Type = type;

            // add the subscription packet to the subscription list
            m_activeSubscriptionList.Add(packet);

            // send the subscription packet
            try
            {
                SendSubscription(packet, ipAddress, port, secureClientConfig, isDisconnectClient);
            }
            catch (ArgumentException argEx)
            {
                // throw CPM exception
                throw new IACommonException(IACommonErrorCode.IA_NW_INVALID_IP_ADDRESS) { Source = source };
            }
            catch (SocketException socEx)
            {
                // throw the CPM exception
                throw new IACommonException(IACommonErrorCode.IA_NW_SOCKET_FAILURE) { Source = source };
            }
            catch (Exception ex)
            {
                // throw CPM exception
                throw new IACommonException(IACommonErrorCode.IA_PN_SUBSCRIPTION_FAILED) { Source = source };
            }
        }

        // send the subscription
        // express mode only UDP
        private void SendSubscription(SubscriptionPacket packet, IPAddress PNip, int PNport)
        {
            string source = GetType().ToString();
            source += ":SendSubscription";
            // post the packet to UDP connector
            try
            {
                m_UDPConnector.Connect(PNip, PNport);
                m_UDPConnector.WriteData(packet.getData());
            }
            catch (ArgumentException argEx)
            {
                // throw CPM exception
                throw new IACommonException(IACommonErrorCode.IA_NW_INVALID_IP_ADDRESS) { Source = source };
            }
            catch (SocketException socEx)
            {
                // throw the CPM exception
                throw new IACommonException(IACommonErrorCode.IA_NW_SOCKET_FAILURE) { Source = source };
            }
            finally
            {
                m_UDPConnector.ShutdownClient();
            }
            packet.IsPacketRecived = false;
            if (this.PacketSentOrRecived != null)
            {
                // let the subscriber know of the packet
                this.PacketSentOrRecived(packet);
            }

        }

        // legacy mode both reliable (TLS) and unreliable
        private void SendSubscription(SubscriptionPacket packet, IPAddress PNip, int PNport, SecureClientConfiguration secureClientConfig, bool disconnectSecureConnection)
        {
            string source = GetType().ToString();
            source += ":SendSubscription";

            // if the packet is reliable
            if (packet.Type == SubscriptionType.SecureReliable && secureClientConfig != null)
            {
                try
                {
                    m_TLSclientConnector.Connect(PNip, PNport, secureClientConfig);
                    m_TLSclientConnector.WriteData(packet.getData());
                }
                catch (Exception ex)
                {
                    // throw CPM exception
                    throw new IACommonException(IACommonErrorCode.IA_PN_SUBSCRIPTION_FAILED) { Source = source };
                }
                finally
                {
                    m_TLSclientConnector.ShutdownClient();
                }
            }
            packet.IsPacketRecived = false;
            if (this.PacketSentOrRecived != null)
            {
                // let the subscriber know of the packet
                this.PacketSentOrRecived(packet);
            }
        }
         

        // handle received Packet
        private void handleIncomingPacket(PacketBase pb)
        {
            // throw the event
            if (this.PacketSentOrRecived != null)
            {
                this.PacketSentOrRecived(pb);
            }
        }

        // handle recieved error
        private void handleIncomingError(ErrorReport Er)
        {
            // throw the error received event
            if (this.ErrorReceived != null)
            {
                this.ErrorReceived(Er);
            }
        }

        /// <summary>
        /// Start Secure Listner
        /// </summary>
        /// <param name="LMMode"></param>
        private void StartConnection(SubscriptionType LMMode, SecureServerConfiguration secureServerConfig)
        {
            if (secureServerConfig != null)
            {
                m_TLSServerListener.StartListner(inboundIPAddress, secureServerConfig, LMMode);
            }

            // get the port number and use it
            m_securePortNumber = m_TLSServerListener.getPortNumber();
        }

        // create new dialog id
        private UInt16 CreateNewDialogID()
        {
            UInt16 id = 1;
            int count = 0;
            for (; id < UInt16.MaxValue; ++id)
            {
                // start at the begining
                count = 0;
                for (; count < m_activeSubscriptionList.Count &&
                        m_activeSubscriptionList[count].DialogID != id; ++count) ;
                if (count >= m_activeSubscriptionList.Count)
                {
                    return id;
                }
            }
            return 0;
        }
    }
    #endregion

    #region Structures
    [Serializable]
    [DataContract]
    public class SecureClientConfiguration
    {
        [DataMember]
        public String CACertificate { get; set; }
        [DataMember]
        public String ClientCertificate { get; set; }
        [DataMember]
        public String ClientKeyPassphrase { get; set; }
        String cipherSuite = "AES:3DES:!DSS:SHA:!aNULL:!eNULL:!DES:!MD5:!IDEA:!RC2:!RC4:@STRENGTH";
        [DataMember]
        public String CipherSuites { get { return cipherSuite;} set { 
            if (value != null && value.Length > 3) //cannot be set as null or empty.
                cipherSuite = value;
        } }
    }
    [Serializable]
    [DataContract]
    [KnownType(typeof(SecureClientConfiguration))]
    public class SecureServerConfiguration : SecureClientConfiguration
    {
        [DataMember]
        public byte[] DHParameters { get; set; }
    }
    /// <summary>
    /// Class representing a VGroup Presence Notification.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PresenceNotification
    {
        [DataMember]
        public string SubscriptionState = string.Empty;
        [DataMember]
        public string EntityType = string.Empty;
        [DataMember]
        public string DeviceId = string.Empty;
        [DataMember]
        public string IPAddr = string.Empty;
        [DataMember]
        public RequestEvent EventValue = RequestEvent.Unknown;
        [DataMember]
        public PresenceState PresenceState = PresenceState.Unknown;
        public PresenceNotification()
        {

        }
    }
    #endregion
    /// <summary>
    /// Upper Layer interface to info about the Presence.
    /// This class is used by whoever demands Presence info.  
    /// For e.g: VGROUP will ask for Presence info till the deadline and then it will marshal the data and send it to the UG.
    /// </summary>
    public sealed class PresenceInfo
    {
        private PresenceInfo_CallBack PNcb;
        private static readonly PresenceInfo PIInstance = new PresenceInfo();

        public PresenceInfo()
        {
            PresenceCallBack += new PresenceInfo_CallBack(CallPresenceInfoCallback);
        }
        public static PresenceInfo Instance { get { return PIInstance; } }

        public event PresenceInfo_CallBack PresenceCallBack;

        /// <summary>
        /// Send Presence information.
        /// </summary>
        /// <param name="Cb">Call back for caller to get presence information</param>
        public void SendPresenceInfo(PresenceInfo_CallBack Cb)
        {
            PresenceNotification Pn = new PresenceNotification();
            if (Cb != null)
            {
                PNcb = Cb;
            }
        }
        /// <summary>
        /// Method used for resetting Presence notification
        /// </summary>
        public void ResetPresenceNotification()
        {
            PresenceNotification Pn = new PresenceNotification();
            Pn.DeviceId = string.Empty;
            Pn.EntityType = string.Empty;
            Pn.EventValue = RequestEvent.Unknown;
            Pn.IPAddr = string.Empty;
            Pn.PresenceState = PresenceState.Unknown;
            Pn.SubscriptionState = string.Empty;
        }
        /// <summary>
        /// Method returns presence information.
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        public PresenceNotification SendPresenceNotification(PacketBase packet)
        {
            PresenceNotification Pn = new PresenceNotification();
            if (packet != null)
            {
                string[,] s = packet.GetAllParameters();
                for (int i = 0; i < (s.Length / 2); i++)
                {
                    switch (s[i, 0])
                    {
                        case "Subscription State":
                            Pn.SubscriptionState = s[i, 1];
                            break;
                        case "Entity Type":
                            Pn.EntityType = s[i, 1];
                            break;
                        case "Entity":
                            Pn.DeviceId = s[i, 1];
                            break;
                        case "Attribute(IPv4)":
                            Pn.IPAddr = s[i, 1];
                            break;
                        case "Event":
                            if (s[i, 1] == "Ack")
                                Pn.EventValue = RequestEvent.Ack;
                            else if (s[i, 1] == "Present")
                                Pn.EventValue = RequestEvent.Presence;
                            else
                                Pn.EventValue = RequestEvent.Absence;
                            break;
                        case "Attribute(Presence)":
                            if (s[i, 1] == "0")
                                Pn.PresenceState = PresenceState.Unknown;
                            else if (s[i, 1] == "1")
                                Pn.PresenceState = PresenceState.Present;
                            else
                                Pn.PresenceState = PresenceState.Absent;
                            break;
                    }
                }
            }
            return Pn;
        }
        /// <summary>
        /// Internal Method invoked for sending notifications to the requestor.
        /// </summary>
        /// <param name="Pn"></param>
        public void CallPresenceInfoCallback(ref PresenceNotification Pn)
        {
            if (PNcb != null)
            {
                PNcb(ref Pn);
            }
        }
    }
}
