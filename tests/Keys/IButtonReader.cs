using System;
using System.Runtime.InteropServices;

namespace Security.Tests.Keys
{
    /// <summary>
    /// Puts buttons on the iButton reader stand-in (stubs/ibfs, the TMEX driver that MelbeTia loads).
    /// </summary>
    internal static class IButtonReader
    {
        /// <summary>Address of the DS1994 clock alarm (4 bytes, seconds, least significant first).</summary>
        internal const int ClockAlarm = 0x211;

        [DllImport("ibfs64.dll")]
        private static extern int IbfsInsertButton(short port, byte[] rom7, byte[] image, int len);

        [DllImport("ibfs64.dll")]
        private static extern void IbfsRemoveButtons();

        /// <summary>Takes every button off and puts the given blank ones (family byte and 6 serial bytes) on port 1.</summary>
        internal static void Attach(params byte[][] roms)
        {
            IbfsRemoveButtons();
            foreach (byte[] rom in roms)
            {
                IbfsInsertButton(1, rom, null, 0);
            }
        }

        /// <summary>Takes every button off and puts one on port 1 whose memory holds the given image.</summary>
        internal static void Attach(byte[] rom, byte[] image)
        {
            IbfsRemoveButtons();
            IbfsInsertButton(1, rom, image, image.Length);
        }

        /// <summary>Memory image of a button formatted before: page 0 holds an empty TMEX directory (its page
        /// bitmap marks page 0 used) with the page's length byte and inverted CRC16 seeded with the page number.</summary>
        internal static byte[] Formatted(int size = 32)
        {
            byte[] image = new byte[size];
            byte[] page = { 8, 0xAA, 0x00, 0x80, 0x01, 0x00, 0x00, 0x00, 0x00 };
            Array.Copy(page, image, page.Length);
            ushort crc = (ushort)MelbeTia.TMEXAPI.TMCRC((short)page.Length, page, 0, 1);
            image[page.Length] = (byte)~crc;
            image[page.Length + 1] = (byte)~(crc >> 8);
            return image;
        }
    }
}
