using System;
using System.Collections.Generic;
using System.Linq;
using SSLMangrComp.Packets;
using SSLMangrComp;
using SSLMangrComp.ConnectionLayer;
using IACustomException;

namespace SSLMangrComp
{
    public class ConnectionManagerWatcher
     {
         public PresenceInfo_CallBack m_pCB;
         public ReportOnError_CallBack m_eCB;

         private int mExpire;
         private PresenceInfo m_PI = PresenceInfo.Instance;
         private ErrorReporter m_ER = ErrorReporter.Instance;
         private EntitiesTypes mEntityType = EntitiesTypes.DeviceID;
         private string mEntity = "0";
         private string mEvents = "12";
         private SubscriptionType mMode;
         private string mTimeout = String.Empty;

         public string strRadIP = String.Empty;          //IP Address of the Radio
         public string strSubState = String.Empty;       //Subscription State of the PN
         public string strDeviceId = String.Empty;       //Device ID of the registered radio
         public string strEntityType = String.Empty;     //Entity Type of the registered radio
         public uint reEventValue = (Byte)RequestEvent.Unknown;       //RequestEvent of the radio
         public uint psPresenceState = (UInt32)PresenceState.Absent; //Presence State of the Radio
         public int nErrorCategory = 0;                              //Error Category. 0 is default(i.e. no errors)
         public int nErrorId = 0;                                    //Specific Error Value in that error category

         /// <summary>
         /// A struct that holds all the data collected about the Platform Manager
         /// server. Configuration data about how to talk to the server resides in the server.
         /// </summary>
         private PNConnectionInfo _PNServerInfo;

         /// <summary>
         /// Handles the interface with the physical connection layer.
         /// </summary>
         private LinkManagerWatcher _linkManager;

         /// <summary>
         /// Handles the interface with the physical connection layer for termination/stop.
         /// </summary>
         private LinkManagerWatcher terminationWatcher;

         private bool isDisconnectFromClient;
         private bool m_PacketArrived;



         /// <summary>
         /// Raised when the presence of a radio is reported
         /// </summary>
         private event RadioPresenceNotify radioFound;
         public delegate void RadioPresenceNotify(PresenceNotification DeviceId);

         public event PacketRecivedHandle PacketReceived;

         public event ErrorReceivedHandle HandleError;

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

         public PNConnectionInfo ServerInfo
         {
             get
             {
                 return _PNServerInfo;
             }

             set
             {
                 _PNServerInfo = value;

                 if (_linkManager != null)
                 {
                     _linkManager.serverInfo = value;
                 }

                 if (value.PNConnectionConfig != null)
                 {
                     mMode = _PNServerInfo.PNConnectionConfig.SubscriptionMode;
                     mTimeout = _PNServerInfo.PNConnectionConfig.ConnectionAttemptTimeout.ToString();
                 }
             }
         }

         public event RadioPresenceNotify RadioFound
         {
             add
             {
                 radioFound = null;
                 System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(value);
                 radioFound += value;
             }

             remove
             {
                 radioFound -= value;
             }

         }


         /// <summary>
         /// Constructs the Connection manager interface with several call backs to the logic layer which indicates 
         /// events of interest.
         /// </summary>
         public ConnectionManagerWatcher()
         {
             m_pCB = new PresenceInfo_CallBack(SetParentDataObjects);
             m_eCB = new ReportOnError_CallBack(SetErrorDataObjects);
             _linkManager = new LinkManagerWatcher();
             terminationWatcher = new LinkManagerWatcher();
             

             // register listener for communication pkts received
             PacketReceived             += new PacketRecivedHandle  (ConnectionManager_PacketReceived);

             // register listener for error in commuinication layer
             HandleError                += new ErrorReceivedHandle  (ErrorReceived);

             if (_linkManager != null)
             {
                 _linkManager.PacketSentOrRecived += new LinkManagerWatcher.PacketSendOrRecievedHandle(HandlePacket);
                 _linkManager.ErrorReceived       += new LinkManagerWatcher.ErrorRecievedHandle(ErrorReceived);
                 
             }

         }


         /// <summary>
         /// Records the received error, also in the ErrorReporter
         /// </summary>
         /// <param name="errorReport"></param>
         private void ErrorReceived(ErrorReport errorReport)
         {
             nErrorCategory = (int)errorReport.ErrCat;
             nErrorId       = (int)errorReport.ErrorID;
             m_ER.SetErrorReportCategory((ErrorCategory)errorReport.ErrCat);
             m_ER.SetErrorReportId((ErrorID)errorReport.ErrorID);

             m_PacketArrived = true;
         }

         private void HandlePacket(PacketBase packet)
         {

             if ( _linkManager.ActiveSubscriptionList.Count == 1 && packet.MessageID == 0xFF ) 
             {
                 // report the radio as absent
                 PresenceInfo presInfo = PresenceInfo.Instance;
                
                 var _presenceNotification = new PresenceNotification();
                 _presenceNotification.DeviceId        = _PNServerInfo.PNConnectionConfig.EntityValue;
                 _presenceNotification.EntityType      = _PNServerInfo.PNConnectionConfig.EntityType.ToString();
                 _presenceNotification.PresenceState   =  PresenceState.Absent;
                 _presenceNotification.EventValue      = (RequestEvent) Convert.ToByte(RequestEvent.Unknown); 

                 
                 if (PacketReceived != null)
                 {
                     PacketReceived(packet);
                 }

                 presInfo.SendPresenceInfo(m_pCB);
                 presInfo.CallPresenceInfoCallback(ref _presenceNotification);

                 m_PacketArrived = true;

                 if(radioFound != null)
                 {
                     radioFound(_presenceNotification);
                 }

             }
             else
             {
                 string[] desc = {
                                     packet.PacketDataTime.ToLongTimeString(),
                                     packet.DialogID.ToString(),
                                     packet.getPacketDescription() 
                                 };

                 string str = packet.getPacketDescription();

                 if (str == "Reliable Notify Message" || str == "Unreliable Notify Message" || str.Contains("Cancel") )
                   {
                     PresenceInfo presInfo = PresenceInfo.Instance;

                     PresenceNotification presNot = new PresenceNotification();                     

                     presNot = presInfo.SendPresenceNotification(packet);

                     if (PacketReceived != null)
                     {
                         PacketReceived(packet);
                     }

                     presInfo.SendPresenceInfo(m_pCB);
                     presInfo.CallPresenceInfoCallback(ref presNot);

                     m_PacketArrived = true;

                     if(radioFound != null)
                     {
                         radioFound(presNot);
                     }
                }
             }
         }



         /// <summary>
         /// Removes all the event handles for the given PN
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

        /**
         * This Function does all the setting up of the variable sbefore subscribe
         * call.
         * param: none
         * returns: void
         */
        private void PrepareForConnection()
        {
             ResetParentDataObjects();

             m_PI.ResetPresenceNotification();
             
             m_ER.ResetErrorReport();
        }

        private void ConnectionManager_PacketReceived(PacketBase packet)
         {
         }

         private void ConnectionManager_ErrorReceived(ErrorReport report)
         {

          }

        /**
         * @What      - Registers for watching Radios with given server and client configs
         * @param     - List string  - Radio ids
         * @return    - void
         */
        public void RegisterAsWatcher(List<string> RadioList)
        {
            _linkManager.serverInfo = ServerInfo;
            _linkManager.StartListener();
            _linkManager.ClientConnect();

           if(_linkManager.ActiveSubscriptionList.Count > 0)
           {
                _linkManager.CancelExistingSubscription(RadioList);
                System.Threading.Thread.Sleep(4000);
           }

            foreach (string entValue in RadioList)
            {
                 ServerInfo.PNConnectionConfig.EntityValue = entValue;

                //Create the subscription pkt
                PrepareForConnection();
                SendNotifySubscription();
                System.Threading.Thread.Sleep(1750);
            }

            _linkManager.ClientClose();
        }


        /// <summary>
        /// Cancels all active subscriptions, or shuts the listener down if there are none.
        /// </summary>
        public void closePN()
        {
            if(_PNServerInfo != null && _linkManager.serverInfo != null)
            {
                if (_linkManager.ActiveSubscriptionList.Count > 0)
                {
                    _linkManager.StartListener();
                    _linkManager.ClientConnect();
                    _linkManager.CancelAllSubscriptions();
                    _linkManager.ClientClose();
                }
                else
                {
                    _linkManager.shutDownListen();
                }
            }
        }

        /**
         * @What      - De-registers the watchers of given radios
         * @param     - List string  - Radio ids
         * @return    - void
         */
        public void DeregisterAsWatcher(List<string> RadioList)
        {
            if (_linkManager.ActiveSubscriptionList.Count > 0)
            {
                _linkManager.serverInfo = ServerInfo;
                _linkManager.StartListener();
                _linkManager.ClientConnect();
                //close the existing sessions, pending in the PMS                
                _linkManager.CancelExistingSubscription(RadioList);
                System.Threading.Thread.Sleep(4000);
                _linkManager.ClientClose();
            }

        }
         
        private void SendNotifySubscription()
        {
            _linkManager.Subscribe(mEvents);
        }

        public delegate void ErrorReceivedHandle(ErrorReport report);
    }
}
