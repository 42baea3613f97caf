/*
 * Defines the wire packets exchanged with a notification server and how they are built, parsed and
 * described. Outgoing subscription packets are written as a message ID byte, a two-byte dialog ID,
 * and then tag-length-value attributes produced by PacketBase.EncodeTLV. Incoming bytes go through
 * PacketFactory.GetPacket, which reads the message ID after an optional length prefix and builds
 * either a Notify or a KeepAlive. Every packet can flatten its fields into a name/value table
 * through GetAllParameters. Refresh and cancel packets are cloned from an existing subscription,
 * so they keep its dialog ID, entity and events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SSLMangrComp;
using System.IO;

namespace SSLMangrComp.Packets
{

    //-------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
    #region General Structures

    public class KeepAlive : PacketBase
    {
        // message id 10 is a keep alive request, 11 a keep alive ack
        public KeepAliveType T
        {
            // Only ID 10 counts as a request; any other message ID, including ones that are not
            // 11, reports Ack.
            get { return (m_messageID == 10) ? KeepAliveType.Request : KeepAliveType.Ack; }
            set { m_messageID = (byte)((value == KeepAliveType.Request) ? 10 : 11); }
        }

        public override byte[] getData()
        {
            // The dialog ID is split by hand into its low byte and then its high byte. For
            // example, dialog 300 gives 300 % 256 = 44 and (300 - 44) / 256 = 1, so the bytes are
            // {id, 44, 1}.
            return new byte[3] { m_messageID, (byte)(m_dialogID % 256), (byte)((m_dialogID - m_dialogID % 256) / 256) };
        }

        public override string getPacketDescription()
        {
            return "KeepAlive " + T.ToString();
        }

        public override string[,] GetAllParameters()
        {
            int count = 0;
            // The table always has exactly three rows, and count walks through them in order.
            string[,] paramList = new string[3, 2];

            paramList[count, 0] = "Message ID";
            paramList[count++, 1] = m_messageID.ToString();
            paramList[count, 0] = "Dialog ID";
            paramList[count++, 1] = m_dialogID.ToString();
            paramList[count, 0] = "Type";
            paramList[count++, 1] = T.ToString();
            return paramList;
        }
    }

    public class Notify : PacketBase
    {

        public string ev;

        /// <summary>
        /// lengthbytes is the size of an optional leading length field. It may be 0, meaning no
        /// prefix, or 2, meaning a UInt16 length. Every later offset is shifted by it.
        /// </summary>
        public Notify(byte[] data, UInt16 lengthbytes)
        {
            if (lengthbytes != 0 && lengthbytes != 2)
                throw new System.ArgumentException("Invalid lengthbytes!!!");

            // A zero MessageLength is what getPacketDescription and GetAllParameters treat as the
            // unreliable form of the message.
            if (lengthbytes == 0)
                this.MessageLength = 0;
            else
                this.MessageLength = BitConverter.ToUInt16(data, 0);

            // The raw buffer is kept unchanged, so getData returns exactly the bytes that were
            // received.
            this.Data = data;

            this.MessageID = data[lengthbytes];
            // BitConverter reads the two dialog bytes in the machine's byte order, which is low
            // byte first on little-endian hosts.
            this.DialogID = BitConverter.ToUInt16(data, lengthbytes + 1);

            // The body after the header is a run of attributes. Each one is a tag byte, a length
            // byte and a value, and i always points at the next tag.
            int i = lengthbytes + 3;

            bool entityFound = false;

            while (i < data.Length)
            {
                byte attr = data[i];
                switch (attr)
                {
                    case (byte)AttributeTypes.SubscriptionState:
                        // The state is taken from the single value byte at i+2, and the length
                        // byte is not consulted. The attribute is assumed to take exactly three
                        // bytes.
                        this.SubscriptionState = (SubscriptionState)(data[i + 2]);
                        i += 3;
                        break;
                    case (byte)AttributeTypes.Expires:
                        Int64 val = 0;
                        // Value bytes are added least significant first. For length 4 and bytes 2C
                        // 01 00 00, the sum is 0x2C + 0x01*256 = 300.
                        for (int k = 0; k < data[i + 1]; ++k)
                        {
                            val += (Int64)(data[(i + 2 + k)] * Math.Pow(2, (k * 8)));
                        }
                        this.Expires = (UInt32)val;
                        // The step skips the tag byte, the length byte and the value bytes.
                        i += data[i + 1] + 2;
                        break;
                    case (byte)AttributeTypes.Event:
                        int a = data[i + 1];
                        // The length byte counts bytes, not characters, and the value is decoded
                        // as UTF-16 little-endian. The resulting string passes through the Event
                        // setter, which maps the codes 0 to 2.
                        Event = System.Text.Encoding.Unicode.GetString(data, i + 2, a);
                        i += data[i + 1] + 2;
                        break;
                    // for all other Attributes
                    default:
                        {
                            // The first tag not handled above becomes the entity, unless it is
                            // IMSI_ATTRIB. Every later unknown tag, and any IMSI tag, is stored as
                            // a generic attribute instead.
                            if (entityFound == false && (AttributeTypes)data[i] != AttributeTypes.IMSI_ATTRIB)
                            {
                                this.EntityType = (EntitiesTypes)data[i];
                                int b = data[i + 1];
                                this.Entities = Encoding.Unicode.GetString(data, i + 2, b);
                                entityFound = true;
                                // b is the declared value length in bytes, so the step moves past
                                // the tag, the length byte and the value.
                                i += b + 2;
                            }
                            else
                            {
                                NotifyAttribute tempAttribute = new NotifyAttribute();

                                tempAttribute.AttributeType = (AttributeTypes)data[i];
                                int length = data[i + 1];
                                tempAttribute.Attribute = System.Text.Encoding.Unicode.GetString(data, i + 2, length);
                                AddAtribute(tempAttribute);

                                i += data[i + 1] + 2;
                            }
                        }
                        break;
                }
            }
        }

        public string Event
        {
            get
            {
                return ev;
            }
            set
            {
                // Numeric event codes become readable names, and any other text is stored as
                // given. The display code and PresenceInfo compare against these exact names.
                switch (value)
                {
                    case "0":
                        ev = "Ack"; break;
                    case "1":
                        ev = "Present"; break;
                    case "2":
                        ev = "Absent"; break;
                    default:
                        ev = value; break;
                }
            }
        }

        /// <summary>
        /// This list holds the extra attributes gathered by the constructor. Its size is used when
        /// GetAllParameters sizes its table.
        /// </summary>
        private List<NotifyAttribute> attributes = new List<NotifyAttribute>();

        public void AddAtribute(NotifyAttribute a)
        {
            attributes.Add(a);
        }

        // seriliaze data
        public Byte[] Data
        {
            get;
            set;
        }

        public UInt16 MessageLength
        {
            get;
            set;
        }

        public uint Expires
        {
            get;
            set;
        }

        public SubscriptionState SubscriptionState
        {
            get;
            set;
        }

        public EntitiesTypes EntityType
        {
            get;
            set;
        }

        public string Entities
        {
            get;
            set;
        }

        public override byte[] getData()
        {
            return Data;
        }

        public override string getPacketDescription()
        {
            // This choice depends only on whether a length prefix was present, not on the message
            // ID.
            return MessageLength == 0 ? "Unreliable Notify Message" : "Reliable Notify Message";
        }

        public override string[,] GetAllParameters()
        {
            // The row count must match the rows written below. There are five fixed rows: ID,
            // dialog, expires, reliable and state. On top of that come one row for an event, two
            // for an entity, one per attribute and one for a length. A reliable notify with an
            // entity, an event and one attribute gives 5+1+2+1+1 = 10 rows.
            int lines = 5 + (string.IsNullOrEmpty(Event) ? 0 : 1) + ((this.EntityType > 0) ? 2 : 0) + this.attributes.Count;
            if (MessageLength != 0)
                lines++;

            int count = 0;
            string[,] paramList = new string[lines, 2];


            if (MessageLength != 0)
            {
                paramList[count, 0] = "Message Length";
                paramList[count++, 1] = MessageLength.ToString();
            }
            paramList[count, 0] = "Message ID";
            paramList[count++, 1] = m_messageID.ToString();
            paramList[count, 0] = "Dialog ID";
            paramList[count++, 1] = m_dialogID.ToString();
            paramList[count, 0] = "Expires (seconds)";
            paramList[count++, 1] = this.Expires.ToString();
            paramList[count, 0] = "Reliable ";
            // message id 2 is an unreliable notify
            paramList[count++, 1] = ((m_messageID == 2) ? false : true).ToString();
            paramList[count, 0] = "Subscription State";
            paramList[count++, 1] = this.SubscriptionState.ToString();

            // This uses the same EntityType > 0 test as the row count, so the rows written match
            // the rows allocated.
            if (this.EntityType > 0)
            {
                paramList[count, 0] = "Entity Type";
                paramList[count++, 1] = this.EntityType.ToString();
                paramList[count, 0] = "Entity";
                paramList[count++, 1] = this.Entities;
            }
            if (!string.IsNullOrEmpty(Event))
            {
                paramList[count, 0] = "Event";
                paramList[count++, 1] = this.Event;
            }

            foreach (NotifyAttribute att in this.attributes)
            {
                // Row names take the form "Attribute(<enum name>)". Code that reads this table
                // matches on these exact strings.
                paramList[count, 0] = "Attribute(" + att.AttributeType.ToString() + ")";
                paramList[count++, 1] = att.Attribute;
            }
            return paramList;
        }
    }

    public class NotifyAttribute
    {
        public AttributeTypes AttributeType { get; set; }

        public string Attribute { get; set; }
    }

    #endregion
    //-------------------------------------------------------------------------------------------------------------------------------------------------------------------------------

    // abstract class which defines all packet base functionality for a packet
    public abstract class PacketBase
    {
        /// <summary>
        /// The message ID is the first byte on the wire, and it selects the packet kind: 1 and 3
        /// are subscribes, 2 and 4 are notifies, and 10 and 11 are keep-alives.
        /// </summary>
        protected byte m_messageID;
        /// <summary>
        /// The dialog ID ties a subscription to its refresh, cancel and notification traffic.
        /// </summary>
        protected UInt16 m_dialogID;

        // variable to keep track of weather the packet was recived
        private bool m_isPacketRecived = true;

        /// <summary>
        /// This is set by the field initializer, so it records when the packet object was created.
        /// </summary>
        protected DateTime m_dateTime = DateTime.Now;

        // get the data to be sent
        abstract public byte[] getData();

        // provides the name of the packet
        // to be overloaded by the child classes
        abstract public string getPacketDescription();

        // get all attributes
        abstract public string[,] GetAllParameters();

        public SubscriptionType Type { get; set; }

        public bool IsPacketRecived
        {
            get { return m_isPacketRecived; }
            set { m_isPacketRecived = value; }
        }

        public DateTime PacketDataTime { 
            get { return m_dateTime; }
        }

        // get and set the message ID
        public byte MessageID { get { return m_messageID; } set { m_messageID = value; } }

        // get and set the dialog ID
        public UInt16 DialogID { get { return m_dialogID; } set { m_dialogID = value; } }

        // Encode TLV Value
        protected void EncodeTLV(MemoryStream msgBuffer, byte tag, byte objValue)
        {
            msgBuffer.WriteByte(tag);
            // A single-byte value always has the length byte 1.
            msgBuffer.WriteByte(1);
            msgBuffer.WriteByte(objValue);
        }

        // Encode TLV Value
        protected void EncodeTLV(MemoryStream msgBuffer, byte tag, byte[] objValue)
        {
            msgBuffer.WriteByte(tag);
            // The length must fit in one byte. Convert.ToByte throws OverflowException for values
            // longer than 255 bytes.
            msgBuffer.WriteByte(Convert.ToByte(objValue.Length));
            msgBuffer.Write(objValue, 0, objValue.Length);
        }

        // Encode TLV Value
        protected void EncodeTLV(MemoryStream msgBuffer, byte tag, string objValue)
        {
            // get encoding of text and convert it into a byte stream
            UnicodeEncoding enc = new UnicodeEncoding(false, true);


            msgBuffer.WriteByte(tag);
            // The length is a byte count, so "ab" is written as length 4. A string over 127
            // characters overflows the length byte.
            msgBuffer.WriteByte(Convert.ToByte(enc.GetByteCount(objValue)));
            byte[] objValueBuf = enc.GetBytes(objValue);
            msgBuffer.Write(objValueBuf, 0, objValueBuf.Length);
        }
    }
    //-------------------------------------------------------------------------------------------------------------------------------------------------------------------------------

    // packet creator factory
    public static class PacketFactory
    {
        // get the corresponding packet type
        public static PacketBase GetPacket(byte[] data, UInt16 lengthbytes)
        {
            PacketBase retVal = null;
            // get the message ID
            byte msgID = data[lengthbytes];
            switch (msgID)
            {
                // unreliable notify
                case 2:
                // reliable notify
                case 4:
                    try
                    {
                        retVal = new SSLMangrComp.Packets.Notify(data, lengthbytes);
                    }
                    catch (Exception ex)
                    {
                        // A malformed notify does not propagate an exception. It is written to the
                        // console, and the caller gets null.
                        Console.Write("Invalid Notify packet recived!\n\nDetails: " + ex.Message, "Error");
                        retVal = null;
                    }
                    break;
                // keep alive ack
                case 11:
                    // A keep-alive ack is built from just the header: the message ID plus the
                    // dialog ID read from the next two bytes.
                    return new SSLMangrComp.Packets.KeepAlive() { MessageID = data[lengthbytes], DialogID = BitConverter.ToUInt16(data, lengthbytes + 1) };
                default:
                    break;
            }
            // Any unrecognized message ID, or a notify that failed to parse, returns null.
            return retVal;
        }
    }

    //-------------------------------------------------------------------------------------------------------------------------------------------------------------------------------

    #region Subscription

    // abstract class semantics for subcription messages
    public abstract class SubscriptionPacket : PacketBase
    {
        // subscription types
        protected enum SubscribtionType
        {
            /// <summary>
            /// Subscription is the first member, so it is the default for any packet whose
            /// constructor does not set a kind.
            /// </summary>
            Subscription,
            RefreshSubscription,
            CancelSubscription,
            OneTimeSubscription
        }
        // packet type
        protected SubscriptionPacket.SubscribtionType m_subscriptionType;

        // entities type
        protected EntitiesTypes m_entitiesType;

        // store entity values
        protected string m_entitiesValue;

        // events values
        protected string m_eventsValue;

        // expiry
        protected int m_expiry = -1;

        // create refresh subscription
        abstract public SubscriptionPacket CreateRefreshSubscription(int newExpiry);

        // cancel subscrption
        abstract public SubscriptionPacket CreateCancelSubscription();

        public string EntityValue
        {
            get { return m_entitiesValue; }
        }
    }

    // UnReliabl user subscription
    public class UnreliableSubscriptionPacket : SubscriptionPacket
    {
        // construct the packet
        public UnreliableSubscriptionPacket(UInt16 dialogID, int Expiry, EntitiesTypes entitiesType, string entitieValues, string events)
        {
            // unreliable subscribe
            this.m_messageID = 1;
            // m_subscriptionType is not set here, so it stays at its default, Subscription, until
            // a Create method overrides it.
            this.m_dialogID = dialogID;
            this.m_expiry = Expiry;
            this.m_entitiesType = entitiesType;
            this.m_entitiesValue = entitieValues;
            this.m_eventsValue = events;
            
        }

        public override byte[] getData()
        {
            MemoryStream msgBuffer = new MemoryStream();
            msgBuffer.WriteByte(m_messageID);
            // The dialog ID is written in the machine's byte order, which is the same order Notify
            // uses to read it back.
            msgBuffer.Write(BitConverter.GetBytes(m_dialogID), 0, 2);
            if (m_expiry >= 0)
            {
                // The int expiry is sent as a 4-byte value. For example, 300 becomes the TLV
                // 2C-01-00-00 under the Expires tag.
                EncodeTLV(msgBuffer, (byte)AttributeTypes.Expires, BitConverter.GetBytes(m_expiry));
            }
            // The entity type's numeric value itself is the tag of the entity attribute. Notify
            // decodes it the same way, in its default branch.
            EncodeTLV(msgBuffer, (byte)m_entitiesType, m_entitiesValue);
            EncodeTLV(msgBuffer, (byte)AttributeTypes.Event, m_eventsValue);
           
            return msgBuffer.ToArray();
        }

        public override String getPacketDescription()
        {
            switch (m_subscriptionType)
            {
                case SubscribtionType.Subscription:
                    return "Unreliable Subscription Message";
                case SubscribtionType.RefreshSubscription:
                    return "Unreliable Refresh Subscription Message";
                case SubscribtionType.CancelSubscription:
                    return "Unreliable Cancel Subscription Message";
                case SubscribtionType.OneTimeSubscription:
                    return "Unreliable One-Time Subscription Message";
                default:
                    return "Unknown";
            }
        }

        // get all attributes
        public override string[,] GetAllParameters()
        {
            // There are always six rows. The entity type row keeps a null value for any enum value
            // not listed in the switch.
            string[,] paramList = new string[6, 2];

            paramList[0, 0] = "Message ID";
            paramList[0, 1] = m_messageID.ToString();
            paramList[1, 0] = "Dialog ID";
            paramList[1, 1] = m_dialogID.ToString();
            paramList[2, 0] = "Expiry (seconds)";
            paramList[2, 1] = m_expiry.ToString();
            paramList[3, 0] = "Entities type";
            switch (m_entitiesType)
            {
                case EntitiesTypes.DeviceID:
                    paramList[3, 1] = "Device ID";
                    break;
                case EntitiesTypes.DeviceName:
                    paramList[3, 1] = "Device Name";
                    break;
                case EntitiesTypes.UserName:
                    paramList[3, 1] = "User Name";
                    break;
                case EntitiesTypes.IPv4:
                    paramList[3, 1] = "IPv4 Address";
                    break;
                case EntitiesTypes.TalkGroupID:
                    paramList[3, 1] = "TalkGroup ID";
                    break;
            }
            paramList[4, 0] = "Entities Values";
            paramList[4, 1] = m_entitiesValue;
            paramList[5, 0] = "Events";
            paramList[5, 1] = m_eventsValue;

            return paramList;
        }

        public override SubscriptionPacket CreateRefreshSubscription(int newExpiry)
        {
            // The new packet is built from this one's dialog ID and contents, so the server can
            // match it to the existing subscription.
            UnreliableSubscriptionPacket refreshSubscription = new UnreliableSubscriptionPacket(m_dialogID, newExpiry, m_entitiesType, m_entitiesValue, m_eventsValue);
            // Type is not a constructor parameter, so it has to be copied across explicitly.
            refreshSubscription.Type = this.Type;
            refreshSubscription.m_subscriptionType = SubscriptionPacket.SubscribtionType.RefreshSubscription;
            return refreshSubscription;
        }

        public override SubscriptionPacket CreateCancelSubscription()
        {
            // The expiry is 0, so the Expires attribute is still written, with the value zero.
            UnreliableSubscriptionPacket cancel = new UnreliableSubscriptionPacket(m_dialogID, 0, m_entitiesType, m_entitiesValue, m_eventsValue);
            cancel.Type = this.Type;
            cancel.m_subscriptionType = SubscriptionPacket.SubscribtionType.CancelSubscription;
            return cancel;
        }
    }

    // reliable user subscription
    internal class ReliableSubscriptionPacket : SubscriptionPacket
    {
        /// <summary>
        /// The port is sent in a PortNumber attribute, presumably so the server knows where to
        /// reach this side over TCP.
        /// </summary>
        private int m_tcpPort;

        // construct
        public ReliableSubscriptionPacket(UInt16 dialogID, int TcpPort, int Expiry, EntitiesTypes entitiesType, string entitieValues, string events)
        {
            // reliable subscribe
            this.m_messageID = 3;
            this.m_dialogID = dialogID;
            this.m_tcpPort = TcpPort;
            this.m_expiry = Expiry;
            this.m_entitiesType = entitiesType;
            this.m_entitiesValue = entitieValues;
            this.m_eventsValue = events;
            // An expiry of zero or less marks the packet as one-time. A Create method may later
            // replace this kind.
            if (Expiry <= 0)
            {
                this.m_subscriptionType = SubscribtionType.OneTimeSubscription;
            }
            else
            {
                this.m_subscriptionType = SubscribtionType.Subscription;
            }
        }

        public override byte[] getData()
        {
            MemoryStream msgBuffer = new MemoryStream();
            msgBuffer.WriteByte(m_messageID);
            msgBuffer.Write(BitConverter.GetBytes(m_dialogID), 0, 2);
            if (m_expiry >= 0)
            {
                // This uses the same 4-byte expiry encoding as the unreliable packet.
                EncodeTLV(msgBuffer, (byte)AttributeTypes.Expires, BitConverter.GetBytes(m_expiry));                
            }
            // The port is always included, as a 4-byte int. It comes after Expires and before the
            // entity and event attributes.
            EncodeTLV(msgBuffer, (byte)AttributeTypes.PortNumber, BitConverter.GetBytes(m_tcpPort));
            EncodeTLV(msgBuffer, (byte)m_entitiesType, m_entitiesValue);
            EncodeTLV(msgBuffer, (byte)AttributeTypes.Event, m_eventsValue);
            return msgBuffer.ToArray();
        }

        public override String getPacketDescription()
        {
            switch (m_subscriptionType)
            {
                case SubscribtionType.Subscription:
                    return "Reliable Subscription Message";
                case SubscribtionType.RefreshSubscription:
                    return "Reliable Refresh Subscription Message";
                case SubscribtionType.CancelSubscription:
                    return "Reliable Cancel Subscription Message";
                case SubscribtionType.OneTimeSubscription:
                    return "Reliable One-Time Subscription Message";
                default:
                    return "Unknown";
            }
        }

        // get all attributes
        public override string[,] GetAllParameters()
        {
            // This is one row more than the unreliable table, because of the TCP port row at index
            // 2.
            string[,] paramList = new string[7, 2];

            paramList[0, 0] = "Message ID";
            paramList[0, 1] = m_messageID.ToString();
            paramList[1, 0] = "Dialog ID";
            paramList[1, 1] = m_dialogID.ToString();
            paramList[2, 0] = "TCP Port Number";
            paramList[2, 1] = m_tcpPort.ToString();
            paramList[3, 0] = "Expiry (seconds)";
            paramList[3, 1] = m_expiry.ToString();
            paramList[4, 0] = "Entities type";
            switch (m_entitiesType)
            {
                case EntitiesTypes.DeviceID:
                    paramList[4, 1] = "Device ID";
                    break;
                case EntitiesTypes.DeviceName:
                    paramList[4, 1] = "Device Name";
                    break;
                case EntitiesTypes.UserName:
                    paramList[4, 1] = "User Name";
                    break;
                case EntitiesTypes.IPv4:
                    paramList[4, 1] = "IPv4 Address";
                    break;
                case EntitiesTypes.TalkGroupID:
                    paramList[4, 1] = "TalkGroup ID";
                    break;
            }
            paramList[5, 0] = "Entities Values";
            paramList[5, 1] = m_entitiesValue;
            paramList[6, 0] = "Events";
            paramList[6, 1] = m_eventsValue;

            return paramList;
        }

        // create refresh subscription
        public override SubscriptionPacket CreateRefreshSubscription(int newExpiry)
        {
            ReliableSubscriptionPacket refreshSubscription = new ReliableSubscriptionPacket(m_dialogID,m_tcpPort, newExpiry, m_entitiesType, m_entitiesValue, m_eventsValue);
            refreshSubscription.Type = this.Type;
            // The constructor marks newExpiry <= 0 as one-time. Setting the kind afterwards makes
            // sure the packet is described as a refresh.
            refreshSubscription.m_subscriptionType = SubscriptionPacket.SubscribtionType.RefreshSubscription;
            return refreshSubscription;
        }

        // create cancel subscription
        public override SubscriptionPacket CreateCancelSubscription()
        {
            // Passing 0 would make the constructor pick OneTimeSubscription. That is then replaced
            // with CancelSubscription on the next lines.
            ReliableSubscriptionPacket cancel = new ReliableSubscriptionPacket(m_dialogID, m_tcpPort, 0, m_entitiesType, m_entitiesValue, m_eventsValue);
            cancel.Type = this.Type;
            cancel.m_subscriptionType = SubscriptionPacket.SubscribtionType.CancelSubscription;
            return cancel;
        }
    }
    #endregion
    //-------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
    //-------------------------------------------------------------------------------------------------------------------------------------------------------------------------------
}
