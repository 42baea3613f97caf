using System.Runtime.InteropServices;

namespace Security.Tests.Keys
{
    /// <summary>
    /// Puts buttons on the iButton reader stand-in (stubs/ibfs, the TMEX driver that MelbeTia loads).
    /// </summary>
    internal static class IButtonReader
    {
        [DllImport("ibfs64.dll")]
        private static extern int IbfsInsertButton(short port, byte[] rom7);

        [DllImport("ibfs64.dll")]
        private static extern void IbfsRemoveButtons();

        /// <summary>Takes every button off and puts the given ones (family byte and 6 serial bytes) on port 1.</summary>
        internal static void Attach(params byte[][] roms)
        {
            IbfsRemoveButtons();
            foreach (byte[] rom in roms)
            {
                IbfsInsertButton(1, rom);
            }
        }
    }
}
