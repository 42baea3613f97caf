/*
 * Holds a serial number and hardware key type fixed at construction; the class is public but its
 * constructor and both accessors are internal, so only this assembly creates or reads it.
 */
using System;
using ASK.Interface;
using RMKeyValidatorLib;

namespace ASKLib
{
    public class SpecialKeyData
    {
        private string ibtnSerialNum;
        private HardwareKeyType uKeyType;

        internal SpecialKeyData(string serialNum, HardwareKeyType type)
        {
            ibtnSerialNum = serialNum;
            uKeyType = type;
        }

        internal HardwareKeyType Type
        {
            get { return uKeyType; }
        }

        internal string iBtnSerialNum
        {
            get { return ibtnSerialNum; }
        }
    }
}
