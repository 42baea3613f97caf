/*
 * Subscribes to presence notifications for one entity through a LinkManager, then blocks the
 * caller until a notify packet or an error arrives or the configured timeout passes.
 * InitiateConnection first resets this object's public result fields and the shared PresenceInfo
 * and ErrorReporter singletons. It then subscribes and waits on an AutoResetEvent that
 * HandlePacket sets after a notify message. HandlePacket and ErrorReceived run from LinkManager
 * events and fill the public fields, directly or through the m_pCB callback. The waiter copies
 * those fields into the caller's PresenceNotification and maps the presence state to a return
 * code, throwing IACommonException for recorded errors.
 */
using System;
using System.Linq;
using SSLMangrComp.Packets;
using SSLMangrComp;
using SSLMangrComp.ConnectionLayer;
using IACustomException;
using System.Threading;

namespace SSLMangrComp
{
    public class ConnectionManager
     {
         /// <summary>
         /// Created only in the public constructor and starts unsignaled. HandlePacket sets it, and
         /// the single WaitOne in WaitUntilResultReturnsOrTimout consumes it; the event then resets
         /// itself for the next attempt.
         /// </summary>
         AutoResetEvent signalPacket;
         /// <summary>
         /// Wraps SetParentDataObjects and is handed to PresenceInfo in HandlePacket.
         /// </summary>
         public PresenceInfo_CallBack m_pCB;
         /// <summary>
         /// Wraps SetErrorDataObjects and is given to the link manager by PrepareForConnection
         /// along with the attempt timeout.
         /// </summary>
         public ReportOnError_CallBack m_eCB;

         private int mExpire;
         private PresenceInfo m_PI = PresenceInfo.Instance;
         private ErrorReporter m_ER = ErrorReporter.Instance;
         private EntitiesTypes mEntityType = EntitiesTypes.DeviceID;
         private string mEntity = "0";
         /// <summary>
         /// Passed unchanged as the events argument of every Subscribe call; it can be read and
         /// written through subEvents.
         /// </summary>
         private string mEvents = "12";
         private SubscriptionType mMode;
         /// <summary>
         /// Holds seconds as text; the waiter parses it again, so a value that is not an integer
         /// gives a zero-length wait.
         /// </summary>
         private string mTimeout = String.Empty;

         /// <summary>
         /// These result fields are read by the parent object and filled by SetParentDataObjects,
         /// SetErrorDataObjects and ErrorReceived. ResetParentDataObjects restores these initial
         /// values, and the waiter copies them out.
         /// </summary>
         public string strRadIP = String.Empty;          //IP Address of the Radio
         public string strSubState = String.Empty;       //Subscription State of the PN
         public string strDeviceId = String.Empty;       //Device ID of the registered radio
         public string strEntityType = String.Empty;     //Entity Type of the registered radio
         public uint reEventValue = (Byte)RequestEvent.Unknown;       //RequestEvent of the radio
         public uint psPresenceState = (UInt32)PresenceState.Absent; //Presence State of the Radio
         /// <summary>
         /// When this is non-zero after the wait, the waiter throws an IACommonException built from
         /// nErrorId.
         /// </summary>
         public int nErrorCategory = 0;                              //Error Category. 0 is default(i.e. no errors)
         public int nErrorId = 0;                                    //Specific Error Value in that error category
                 

         #region Private

         private SecureClientConfiguration   secureClientConfig;
         private SecureServerConfiguration   secureServerConfig;
         private ConnectionConfig PnConnectionConfig;
         private LinkManager _linkManager;
         /// <summary>
         /// Only the Notify-mode Subscribe call passes this flag, together with both TLS
         /// configurations.
         /// </summary>
         private bool isDisconnectFromClient;
         #endregion

        #region Public members
        public int Expire
        {
            get
            {
                return (mExpire);
            }

            set
            {
                mExpire = value;
            }
        }

        public EntitiesTypes EntityType
        {
            get
            {
                return (mEntityType);
            }

            set
            {
                mEntityType = value;
            }
        }

        public string Entity
        {
            get
            {
                return (mEntity);
            }

            set
            {
                mEntity = value;
            }
        }

        public string subEvents
        {
            get
            {
                return (mEvents);
            }

            set
            {
                mEvents = value;
            }
        }

        /// <summary>
        /// Selects the Subscribe overload in InitiateConnection and is the argument to
        /// shutDownListen; the constructor takes it from the config's SubscriptionMode.
        /// </summary>
        public SubscriptionType Mode
        {
            get
            {
                return (mMode);
            }

            set
            {
                mMode = value;
            }
        }

        public string Timeout
        {
            get
            {
                return (mTimeout);
            }

            set
            {
                mTimeout = value;
            }
        }

        public ConnectionConfig ConnConfig
         {
             get
             {
                 return PnConnectionConfig;
             }

             set
             {
                 PnConnectionConfig = value;
             }
         }

        public SecureClientConfiguration SecureClient
        {
            get
            {
                return secureClientConfig;
            }

            set
            {
                secureClientConfig = value;
            }
        }

        public SecureServerConfiguration SecureServer
        {
            get
            {
                return secureServerConfig;
            }

            set
            {
                secureServerConfig = value;
            }
        }

        #endregion

        #region PacketHandlers

        /// <summary>
        /// InitiateConnection attaches ConnectionManager_PacketReceived here, and RemoveHandles
        /// detaches it. The waiter treats this event having no subscribers as the sign that a
        /// packet or error has been handled.
        /// </summary>
        public event PacketRecivedHandle PacketReceived;
        
        public event ErrorReceivedHandle HandleError;

        #endregion

        #region Hidden Constructor

        /// <summary>
        /// Hidden default constructor, to make sure nobody tries to call the default constructor. Use
        /// the other one.
        /// </summary>

        private ConnectionManager() {
            // The public constructor chains here with this(), so the callbacks and link manager
            // event wiring exist before any configuration is copied.
            m_pCB = new PresenceInfo_CallBack(SetParentDataObjects);
            m_eCB = new ReportOnError_CallBack(SetErrorDataObjects);
            _linkManager = new LinkManager();

            if (_linkManager != null)
            {
                _linkManager.PacketSentOrRecived += new LinkManager.PacketSendOrRecievedHandle(HandlePacket);
                _linkManager.ErrorReceived       += new LinkManager.ErrorRecievedHandle       (ErrorReceived);
            }
        }

        /// <summary>
        /// Constructs the Connection manager with all configurations
        /// </summary>
        /// <param name="pnConnectionInfo">Base structure to hold configuration</param>
        /// <param name="disconnectFromClient">A flag to indicate who initiates tea TCP disconnection (i.e. either from Client or Server)</param>
        public ConnectionManager(PNConnectionInfo pnConnectionInfo, bool disconnectFromClient) : this()
        {
            // Subscribe reads address, port, expiration, entity type and value straight from this
            // config, not from the Expire, EntityType or Entity properties.
            PnConnectionConfig = pnConnectionInfo.PNConnectionConfig;

           secureClientConfig = pnConnectionInfo.TLSClientConfig;
           secureServerConfig = pnConnectionInfo.TLSServerConfig;

           isDisconnectFromClient = disconnectFromClient;

           mMode = pnConnectionInfo.PNConnectionConfig.SubscriptionMode;
           // For example, a ConnectionAttemptTimeout of 10 is stored as "10" and later waited on
           // as 8 seconds.
           mTimeout = pnConnectionInfo.PNConnectionConfig.ConnectionAttemptTimeout.ToString();
            signalPacket = new AutoResetEvent(false);
        }
        #endregion

        #region private handlers

        /// <summary>
        /// Records the received error, also in the ErrorReporter, and removes the handles
        /// </summary>
        /// <param name="errorReport"></param>
        private void ErrorReceived(ErrorReport errorReport)
        {
            // Records the error here and in the shared ErrorReporter but does not set
            // signalPacket. The waiter therefore runs out its full timeout before throwing this
            // error.
            nErrorCategory = (int)errorReport.ErrCat;
            nErrorId = (int)errorReport.ErrorID;
            m_ER.SetErrorReportCategory((ErrorCategory)errorReport.ErrCat);
            m_ER.SetErrorReportId((ErrorID)errorReport.ErrorID);

            RemoveHandles();
        }

        /// <summary>
        /// Reports the presence carried by a notify message and signals the waiting caller.
        /// </summary>
        /// <param name="packet">Packet with radio information required for discovery</param>
        private void HandlePacket(PacketBase packet)
        {
            string[] desc = {
                                packet.PacketDataTime.ToLongTimeString(),
                                packet.DialogID.ToString(),
                                packet.getPacketDescription() 
                            };

                string str = packet.getPacketDescription();

                // Only these two descriptions produce a result; any other packet is ignored and
                // leaves the caller waiting.
                if (str == "Reliable Notify Message" || str == "Unreliable Notify Message")
                {
                    PresenceInfo presInfo = PresenceInfo.Instance;

                    PresenceNotification presNot = new PresenceNotification();
                    // The shared PresenceInfo builds the notification from the packet, replacing
                    // the freshly constructed one.
                    presNot = presInfo.SendPresenceNotification(packet);

                    if (PacketReceived != null)
                    {
                        PacketReceived(packet);
                    }

                    // The waiter later reads psPresenceState and the other result fields, which
                    // SetParentDataObjects fills when it is invoked through m_pCB.
                    presInfo.SendPresenceInfo(m_pCB);
                    presInfo.CallPresenceInfoCallback(ref presNot);

                    //After Succesful Establishment
                    RemoveHandles();

                    // Handlers are removed before the event is set, so when WaitOne returns the
                    // waiter already finds PacketReceived empty and takes its result branch.
                    signalPacket.Set();
                }
        }

        #endregion

        /// <summary>
        /// Removing a delegate that is not attached leaves an event unchanged, so each removal
        /// affects only a matching handler.
        /// </summary>
        private void RemoveHandles()
        {
            if (PacketReceived != null)
            {
                PacketReceived -= new PacketRecivedHandle(ConnectionManager_PacketReceived);
            }

            if (HandleError != null)
            {
                HandleError -= new ErrorReceivedHandle(ConnectionManager_ErrorReceived);
            }
        }
        
        /*** This function is used to pass the current parameters to the parent object (C/C++) ***/
        public void SetParentDataObjects(ref PresenceNotification Pn)
        {
            // Also copies the ErrorReporter's current category and id. An error recorded there
            // during the attempt therefore makes the waiter throw even when a presence result
            // arrived.
            strRadIP           = Pn.IPAddr;
            strSubState        = Pn.SubscriptionState;
            strDeviceId        = Pn.DeviceId;
            strEntityType      = Pn.EntityType;
            reEventValue       = (uint)Pn.EventValue;
            psPresenceState    = (uint)Pn.PresenceState;

            nErrorCategory     = (int)m_ER.ReportCategory;
            nErrorId           = (int)m_ER.ReportId;
        }

        /*** This function is used to Reset the current parameters to the parent object (C/C++) ***/
        public void ResetParentDataObjects()
        {
            // Restores the field initializers so that values from an earlier attempt cannot be
            // returned by the next one.
            strRadIP           = String.Empty;
            strSubState        = String.Empty;
            strDeviceId        = String.Empty;
            strEntityType      = String.Empty;
            reEventValue       = (UInt32)RequestEvent.Unknown;
            psPresenceState    = (UInt32)PresenceState.Absent;

            nErrorCategory     = 0;
            nErrorId           = 0;
        }

        /*** This function is used to pass the current parameters to the parent object (C/C++) ***/
        public void SetErrorDataObjects(ref ErrorReport ErrorRep)
        {
            nErrorCategory     = (int)ErrorRep.ErrCat;
            nErrorId           = (int)ErrorRep.ErrorID;
        }

        /* This function subscribes with the server and waits for the presence result */
        public int InitiateConnection(ref PresenceNotification presNot, ref ErrorReport err)
        {        
            // Stays 0 if the subscribe block throws an exception that the catch below does not
            // rethrow.
            int retval = 0;

            bool bLocalTest = false;
            
            try
            {
                // IACommonException from preparation is rethrown as is; any other exception
                // becomes ConnMgr_Prepare_Failure.
                PrepareForConnection();
            }
            catch (IACommonException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                bLocalTest = true;
                throw new IACommonException((IACommonErrorCode)ErrorID.ConnMgr_Prepare_Failure);
            }

            if(!bLocalTest)
            {
                try
                {
                    // Attached before Subscribe, so a reply that arrives quickly still finds a
                    // handler for RemoveHandles to detach.
                    PacketReceived += new PacketRecivedHandle(ConnectionManager_PacketReceived);
                    HandleError    += new ErrorReceivedHandle(ErrorReceived);

                    // Notify mode uses the overload that also carries the disconnect flag and both
                    // TLS configurations.
                    if (mMode == SubscriptionType.Notify)
                    {
                        _linkManager.Subscribe(PnConnectionConfig.Expiration, PnConnectionConfig.EntityType, PnConnectionConfig.EntityValue, mEvents, PnConnectionConfig.SubscriptionMode, PnConnectionConfig.PnIp, PnConnectionConfig.PnPort, isDisconnectFromClient, secureClientConfig, secureServerConfig);
                    }
                    else
                    {
                        _linkManager.Subscribe(PnConnectionConfig.Expiration, PnConnectionConfig.EntityType, PnConnectionConfig.EntityValue, mEvents, PnConnectionConfig.SubscriptionMode, PnConnectionConfig.PnIp, PnConnectionConfig.PnPort);
                    }
                    
                

                    retval = WaitUntilResultReturnsOrTimout(ref presNot, ref err);
                }
                catch (Exception ex)
                {
                    // if exception is already throws as IAcommonException then let it proceed,
                    // else throw the exception as TIMEOUT or if a serious error has been collected
                    // that is in reponse to the subscribe message
                    if (ex is IACommonException)
                    {
                        throw ex;
                    }
                    else if (ex is TimeoutException)
                    {
                        throw new IACommonException((IACommonErrorCode)ErrorID.ConnMgr_Subscripe_Timeout, ex);
                    }
                    else if (m_ER.ReportCategory == (UInt32)ErrorCategory.NoError)
                    {
                        // Any other exception is dropped when the ErrorReporter already holds an
                        // error category, and InitiateConnection then returns 0.
                        throw new IACommonException((IACommonErrorCode)ErrorID.ConnMgr_Subscribe_Failure, ex);
                    }
                }
            }

            return (retval);
        }

         public void StopListener()
         {
             // Shuts down the listener for the current mode, the same argument the waiter uses.
             _linkManager.shutDownListen(mMode);
         }

         private void PrepareForConnection()
         {
             // Everything is cleared before Subscribe, so results left from a previous attempt
             // cannot satisfy the waiter's checks.
             ResetParentDataObjects();
             _linkManager.SetTimeOut(PnConnectionConfig.ConnectionAttemptTimeout, m_eCB);
             m_PI.ResetPresenceNotification();

             m_ER.ResetErrorReport();
         }

         private void ConnectionManager_PacketReceived(PacketBase packet)
         {
             
         }

         private void ConnectionManager_ErrorReceived(ErrorReport report)
         {
         }

         
         private int WaitUntilResultReturnsOrTimout(ref PresenceNotification myReturnPn, ref ErrorReport myReturnErr)
         {
             // Starts as RetVal.UnknownError, which is returned if handlers are still attached
             // after the wait or psPresenceState matches none of the three states checked.
             int errCode = (int)RetVal.UnknownError;
             int timeout = errCode;

             DateTime startTime = System.DateTime.Now;

             // On a parse failure TryParse sets timeout to 0, so the initial value never survives
             // into the wait.
             int.TryParse(mTimeout, out timeout);

             // Two seconds come off the wait: "10" becomes 8 and WaitOne(8000), while 0 and 1 are
             // kept unchanged.
             if(timeout >= 2)
             {
                 timeout -= 2;
             }
             
             // The wait's result is ignored; handler state decides what follows. A timeout of -1
             // gives -1000 ms, which WaitOne rejects with ArgumentOutOfRangeException, caught by
             // InitiateConnection.
             signalPacket.WaitOne(timeout * 1000);

             // Entered once RemoveHandles has run from HandlePacket or ErrorReceived, even when
             // the wait itself timed out.
             if (PacketReceived == null || HandleError == null)
             {
                 if(psPresenceState ==  (uint)PresenceState.Present)
                 {
                     errCode = (int)RetVal.Success;
                 }
                 if(psPresenceState ==  (uint)PresenceState.Null)
                 {
                     errCode = (int)RetVal.NullPresenceState;
                 }
                 if (psPresenceState ==  (uint)PresenceState.Absent)
                 {
                     errCode = (int)RetVal.Absent;
                 }

                 myReturnPn.DeviceId                    = strDeviceId;
                 myReturnPn.EntityType                  = strEntityType;
                 myReturnPn.EventValue                  = (RequestEvent) reEventValue;
                 myReturnPn.IPAddr                      = strRadIP;
                 myReturnPn.PresenceState               = (PresenceState)psPresenceState;
                 myReturnPn.SubscriptionState           = strSubState;

                 if(nErrorCategory != 0)
                 {
                     // myReturnPn has already been filled when this is thrown.
                     throw new IACommonException((IACommonErrorCode)nErrorId);
                 }
             }
           
            if (errCode == -7)
            {
                // For this single code the listener is shut down here; for others it stays up
                // until StopListener.
                _linkManager.shutDownListen(mMode);
            }

             return errCode;
         }

         /// <summary>
         /// Delegate type of HandleError, whose handlers take the ErrorReport being raised.
         /// </summary>
         public delegate void ErrorReceivedHandle(ErrorReport report);
    }
}
