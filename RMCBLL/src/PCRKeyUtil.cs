using System;
using BL.Core.Interface;

namespace PCR.RadioFeatures.Utility
{
    /// <summary>
    /// The PCR line's radio password state: the salt and hash algorithm of the password it keeps
    /// </summary>
    public class PasswordStatus
    {
        public string Salt { get; set; }

        public uint AlgorithmID { get; set; }
    }

    /// <summary>
    /// The keys a PCR document carries
    /// </summary>
    public class PCRKeyData
    {
    }

    /// <summary>
    /// Reads and writes the keys of a PCR document. No PCR product line (metadata, key sets) is part of this build,
    /// so neither can be done here.
    /// </summary>
    public static class PCRKeyUtil
    {
        public static PCRKeyData LoadPCRKeysFromDocument(IBLDocument doc)
        {
            throw new NotSupportedException("PCR key sets are not part of this build's metadata.");
        }

        public static void UpdatePCRKeysInDocument(IBLDocument doc, PCRKeyData keys)
        {
            throw new NotSupportedException("PCR key sets are not part of this build's metadata.");
        }
    }
}
