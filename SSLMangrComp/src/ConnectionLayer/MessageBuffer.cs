using System;
using System.Net.Sockets;

namespace SSLMangrComp.ConnectionLayer
{
    class MessageBuffer
    {
        /// <summary>
        /// Max length of buffer in bytes.
        /// Buffer capacity is "maxlen-1"
        /// </summary>
        private int maxlen;

        /// <summary>
        /// Start position in the buffer.
        /// If sp==ep then buffer is empty.
        /// If sp==ep+1 then buffer is full.
        /// </summary>
        private int sp;

        /// <summary>
        /// End position in the buffer.
        /// Insert add new data starting at ep.
        /// </summary>
        private int ep;


        protected byte[] buff;

        private byte this[int i]
        {
            get
            {
                lock (buff)
                {
                    if (i >= Length)
                        throw new ApplicationException("Attempt to reach out outside of the buffer");
                    if (i + sp < maxlen)
                        return buff[i + sp];
                    else
                        return buff[i + sp - maxlen];
                }
            }
        }

        public MessageBuffer(int maxlen)
        {
            // "maxlen-1" of the real allocated 
            this.maxlen = maxlen;
            buff = new byte[maxlen];
        }

        /// <summary>
        /// Add given bytes (msgPart) to buffer.
        /// </summary>
        /// <param name="msgPart"></param>
        /// <param name="length"></param>
        public void Add(byte[] msgPart, int length)
        {
            if (msgPart == null || msgPart.Length < length || length < 1)
                return;

            lock (buff)
            {
                if (maxlen - 1 - Length < length)
                    throw new ApplicationException("Message won't fit in buffer.");
                System.Array.Copy(msgPart, 0, buff, ep, (maxlen - ep > length) ? length : maxlen - ep);
                if (maxlen - ep < length)
                    System.Array.Copy(msgPart, (maxlen - ep), buff, 0, (length - (maxlen - ep)));
                ep = (ep + length) % maxlen;
            }
        }

        /// <summary>
        /// Add given bytes (msgPart) to buffer.
        /// </summary>
        /// <param name="msgPart"></param>
        public void Add(byte[] msgPart)
        {
            Add(msgPart, msgPart.Length);
        }

        private int Length
        {
            get
            {
                lock (buff)
                {
                    if (ep < sp)
                        return (ep + (maxlen - sp));
                    else
                        return (ep - sp);
                }
            }
        }

        byte[] Peek(int size)
        {
            byte[] ret = null;
            lock (buff)
            {
                if (size > Length)
                    return null;
                ret = new byte[size];
                System.Array.Copy(buff, sp, ret, 0, sp + size > maxlen ? maxlen - sp : size);
                if (sp + size > maxlen)
                {
                    int wrap_sz = size - (maxlen - sp);
                    System.Array.Copy(buff, 0, ret, maxlen - sp, wrap_sz);
                }
                // do not want to update the buffer pointers like in Get()
            }
            return ret;
        }

        byte[] Get(int size)
        {
            lock (buff)
            {
                if (size > Length)
                    throw new ApplicationException("not enough data in the buffer");
                byte[] ret = new byte[size];
                System.Array.Copy(buff, sp, ret, 0, sp + size > maxlen ? maxlen - sp : size);
                if (sp + size > maxlen)
                {
                    int wrap_sz = size - (maxlen - sp);
                    System.Array.Copy(buff, 0, ret, maxlen - sp, wrap_sz);
                    sp = wrap_sz;
                }
                else
                {
                    sp += size;
                    sp %= maxlen;
                }
                return ret;
            }
        }

        /// <summary>
        /// Get a complete Notify/Reliable message from the buffer. 
        /// </summary>
        /// <returns></returns>
        public byte[] GetReliableNotifyMessage()
        {
            lock (buff)
            {
                if (Length < 6)
                    return null;
                ushort len = BitConverter.ToUInt16(Peek(2), 0);
                if (Length < len + 2)
                    return null;
                return Get(len + 2);
            }
        }
    }
}
