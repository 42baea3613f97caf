/*
 * Holds state about the most recently run constraint, which ConstraintManager reads and writes
 * through its forwarding properties: the method info, the node and property name being checked,
 * and flags. SetLastConsMethodInfoCheckProperty sets the check node and property name together,
 * and ResetCurrentCheckNode clears both.
 */
using BL.Core.Interface;
using BLL;
using BLL.LchCheckExtension;
using System;
using System.Runtime.Serialization;

namespace BL.Core
{
    [DataContract(IsReference = true)]
    [Serializable]
    internal class LastConsManager
    {     

        public bool FlagForAccessMVODefaultField
        {
            get { return flagForAccessMVOMVODefaultField; }
            set { flagForAccessMVOMVODefaultField = value; }
        }

        [DataMember]
        private bool flagForAccessMVOMVODefaultField=false;
        /// <summary>
        /// Last cons's info.
        /// </summary>
        [DataMember]
        private ConsMethodInfo lastConsMethodInfo;

        /// <summary>
        /// Assigning through this property also clears hasConsLocalFieldToRead, whereas
        /// SetLastConsMethodInfoSepecial writes the field directly and leaves that flag as it was.
        /// </summary>
        internal ConsMethodInfo LastConsMethodInfo
        {
            get
            {
                return lastConsMethodInfo;
            }
            set
            {
                lastConsMethodInfo = value;
                hasConsLocalFieldToRead = false;
            }
        }   
        /// <summary>
        /// Replaces the method info with a new ConsMethodInfo built by SetSepecial from the given
        /// values.
        /// </summary>
        internal void SetLastConsMethodInfoSepecial(int specialRealField,string methodName, ConstraintAttribute att)
        {
            lastConsMethodInfo = new ConsMethodInfo().SetSepecial(specialRealField,methodName, att);
        }       
        public ActionCmdAttribute CurActionCmdAttribute { get; set; }
        public bool HasConsLocalFieldToRead
        {
            get
            {
                return hasConsLocalFieldToRead;
            }
        }

        [DataMember]
        bool hasConsLocalFieldToRead = false;        


        public bool IsAppendedTo3SetForS10ForMVODefaultAccess = false;
        #region New added extenal api

        public void SetLastConsMethodInfoCheckProperty(string methodName, BLNode checkNode)
        {
            this.LastCheckNode = checkNode;
            this.LastConsMethodInfoCheckProperty = methodName;
        }

        [DataMember]
        public BLNode LastCheckNode;
        /// <summary>
        /// ConstraintManager compares this name with "ActiveValueSetter" when deciding whether
        /// dependency registration is disabled.
        /// </summary>
        [DataMember]
        public string LastConsMethodInfoCheckProperty = null;


        public void ResetCurrentCheckNode()
        {
            LastCheckNode = null;
            LastConsMethodInfoCheckProperty = null;
        }
        #endregion 
    }
}
