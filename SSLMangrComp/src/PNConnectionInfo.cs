using System;
using System.Net;
using SSLMangrComp.Packets;
using System.Runtime.Serialization;


namespace SSLMangrComp
{
    /// <summary>
    /// This class holds the detailed information needed to communicate with the 
    /// platform manager server.
    /// </summary>
    [Serializable]
    public class PNConnectionInfo {
      
        #region Public members
        public ConnectionConfig    PNConnectionConfig;
        
        public SecureClientConfiguration TLSClientConfig;
        public SecureServerConfiguration TLSServerConfig;
        #endregion
    }


    /// <summary>
    /// This class holds the configurable properties for communication with the PlatformManager 
    /// server. The server configuration properties can be stored in database or configuration files.
    /// Reference as serverInfo.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ConnectionConfig {

        [DataMember]
        public IPAddress PnIp { get; set; }

        [DataMember]
        public int PnPort { get; set; }

        [DataMember]
        public string hostName { get; set; }

        [DataMember]
        public Int32 Expiration { get; set; }

        [DataMember]
        public SubscriptionType SubscriptionMode { get; set; }

        [DataMember]
        public EntitiesTypes EntityType { get; set; }

        [DataMember]
        public string EntityValue { get; set; }

        [DataMember]
        public Int32 ConnectionAttemptTimeout { get; set; }
        
    }
}
