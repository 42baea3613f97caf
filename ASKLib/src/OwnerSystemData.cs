/*
 * Pairs an owner system ID with its key type, fixed at construction, and exposes the ID both as an
 * integer and as uppercase hexadecimal text.
 */
using ASK.Interface;

namespace ASKLib
{
    public class OwnerSystemData
    {
        private int id;
        private KeyType type;

        public OwnerSystemData(int ownerID, KeyType ownerType)
        {
            id = ownerID;
            type = ownerType;
        }

        public int OwnerSystemID
        {
            get { return id; }
        }
        public string SystemIDHex
        {
            // Formats without prefix or padding, so ID 255 gives "FF" and ID 16 gives "10".
            get { return id.ToString("X"); }
        }
        public KeyType OwnerSystemType
        {
            get { return type; }
        }
    }
}
