// Stand-in for the outside library Pritatro.Common.Communication.CommonUtil: the copyright header in front of the
// files the program writes. This stand-in's header: ASCII text starting "Copyright", ended by a NUL byte.
using System;
using System.Text;

namespace Pritatro.Common.Communication.CommonUtil
{
    public class CopyRightHandler
    {
        private static readonly CopyRightHandler instance = new CopyRightHandler();
        private static readonly byte[] Mark = Encoding.ASCII.GetBytes("Copyright");

        public static CopyRightHandler Instance
        {
            get { return instance; }
        }

        /// <summary>The data without its copyright header; data without one comes back as it is.</summary>
        public byte[] RemoveCopyRightHeader(byte[] data)
        {
            if (data.Length < Mark.Length)
                return data;
            for (int i = 0; i < Mark.Length; i++)
            {
                if (data[i] != Mark[i])
                    return data;
            }

            int end = Array.IndexOf(data, (byte)0, Mark.Length);
            if (end < 0)
                return new byte[0];

            byte[] body = new byte[data.Length - end - 1];
            Buffer.BlockCopy(data, end + 1, body, 0, body.Length);
            return body;
        }
    }
}
