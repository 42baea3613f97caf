/*
 * Holds the constraint rules for rows 0 to 2 of the channel assignment list on a fixed network
 * equipment record. Each Rx and Tx applicability check first requires the record's frequency band
 * to be VHF, UHF1 or UHF2. It then opens a row only when every earlier row has the matching enable
 * flag on, so rows are filled in order. The validity rules reject a disabled first row, and a
 * disabled middle row followed by an enabled third. A record-set value setter gathers each row's
 * enable flag, frequencies and spacing, then rewrites the Rx or Tx start channel numbers as
 * running sums of each row's channel count.
 */
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.Common.CustomException;
using ASTRO.RadioFeatures.Constraints.Utility;
using Common.RadioFeatures.Consts;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNEOBTChanAssign
{
    /// <summary>
    /// The public methods are bound to host nodes through their attributes; the private helpers at
    /// the end can only be called from inside this class.
    /// </summary>
    [ConstraintSettingClass("CommonTypeIIFNEOBTChanAssign", ConstraintLevel.ConstraintLevelInternal)]
    public static class CommonTypeIIFNEOBTChanAssign_Internal
    {
        #region Implementation of constraints used by packages.
        #endregion Implementation of constraints used by packages.

        #region Implementation of constraints not used by packages.
        #region Channel Assignment
        #region Rx Operation
        /// <summary>
        /// Rx enable is applicable only under a VHF, UHF1 or UHF2 band, and only on a row whose
        /// earlier rows all have Rx enabled. Any other band, or a row number above 2, yields false.
        /// </summary>
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxEnable_A9001")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTrkSysChanAssignRxEnApp(INode self)
        {
            // The band is read from the owning fixed network equipment record, not from the list
            // row itself, so a band change affects every row at once.
            IListField trkSysGeneralTypeIIFrequencyBand = ((self as INodePath).GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment") as INodePath).GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            if ((trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key))
            {
                // Under a qualifying band, the first row is always applicable.
                if ((self.Parent as IRecord).RecNum == 0)
                {
                    return true;
                }
                else if ((self.Parent as IRecord).RecNum == 1)
                {
                    // Row 1 opens only once row 0 has Rx enabled.
                    return ((((self.Parent.Parent as IRecSet)[0] as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField).Value); 
                }
                else if ((self.Parent as IRecord).RecNum == 2)
                {
                    // Row 2 needs both earlier rows on. For example, row 0 on and row 1 off makes
                    // it not applicable.
                    IBoolField element2 = ((self.Parent.Parent as IRecSet)[0] as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                    IBoolField element3 = ((self.Parent.Parent as IRecSet)[1] as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                    return (element2.Value && element3.Value);
                }
            }
            // Reached for a non-qualifying band, and also for any row number other than 0, 1 or 2.
            return false;
        }

        /// <summary>
        /// Rejects a disabled first row. With exactly three rows, it also rejects row 1 off while
        /// row 2 is on. Every other row or combination passes.
        /// </summary>
        [HostNodeAttribute("Valid", "TrkSysOBTChannelAssignmentListRxEnable_A9001")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool conRxEnableOnFirstRowMustBeEnabled(INode self)
        {
            IBoolField trkSysOBTChannelAssignmentListRxEnable = self as IBoolField;
            if ((self.Parent as IRecord).RecNum == 0)
            {
                if (trkSysOBTChannelAssignmentListRxEnable.Value == true)
                {
                    return true;
                }
                else
                {
                    // The error code is raised on the node before false is returned, so the
                    // failure carries a reason.
                    self.SendInvalidError(CPSErrorCodes.RxEnableOnFirstRowMustBeEnabled_600600501);
                    return false;
                }
            }
            else if ((self.Parent as IRecord).RecNum == 1)
            {
                IRecSet recSet = (self.Parent as IRecord).Parent as IRecSet;
                // The gap check runs only when a third record exists, because it reads recSet[2].
                if (recSet.TotalNum == 3)
                {
                    IBoolField trkSysOBTChannelAssignmentListRxEnable1 = (recSet[2] as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                    if ((trkSysOBTChannelAssignmentListRxEnable.Value == false) && (trkSysOBTChannelAssignmentListRxEnable1.Value == true))
                    {
                        self.SendInvalidError(CPSErrorCodes.RxEnableOnFirstRowMustBeEnabled_600600502);
                        return false;
                    }
                }
            }    
            // Rows 2 and up, and row 1 with fewer than three records, are always valid here.
            return true;
        }

        /// <summary>
        /// Runs on the whole record set. It first gathers the current Rx and Tx values of every
        /// row, then recomputes only the side whose field triggered the call. A null trigger, or a
        /// change to any other field, writes nothing.
        /// </summary>
        [HostNodeAttribute("ActiveValueSetter", "RecSet")]
        public static void ConSetValueOfRxStartChannelNumber_ConSetValueOfTxStartChannelNumber(INode self, INode triggerNode)
        {
            IRecSet recSet = self as IRecSet;

            List<bool> rxEnabledValues = new List<bool>();
            List<int> rxSpacingKHzValues = new List<int>();
            List<int> rxStartFrequencyMHzValues = new List<int>();
            List<int> rxEndFrequencyMHzValues = new List<int>();
            // The Rx lists are filled in record enumeration order, so index i holds the values of
            // the i-th record.
            RegisterRxStartNumberTriggerFields(recSet, ref rxEnabledValues, ref rxEndFrequencyMHzValues, ref rxStartFrequencyMHzValues, ref rxSpacingKHzValues);

            List<bool> txEnabledValues = new List<bool>();
            List<int> txSpacingKHzValues = new List<int>();
            List<int> txStartFrequencyMHzValues = new List<int>();
            List<int> txEndFrequencyMHzValues = new List<int>();
            RegisterTxStartNumberTriggerFields(recSet, ref txEnabledValues, ref txEndFrequencyMHzValues, ref txStartFrequencyMHzValues, ref txSpacingKHzValues);

            // A change to any of the four Rx inputs rewrites only the Rx start numbers and leaves
            // the Tx ones untouched.
            if (triggerNode != null)
            {
                if ((triggerNode.Name == "TrkSysOBTChannelAssignmentListRxEnable_A9001")
                    || (triggerNode.Name == "TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004")
                    || (triggerNode.Name == "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029")
                    || (triggerNode.Name == "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012"))
                {
                    SetRxStrartNumberValue(recSet, rxEnabledValues, rxEndFrequencyMHzValues, rxStartFrequencyMHzValues, rxSpacingKHzValues);
                }
            }
            // Tx is handled independently, so a single trigger can only ever match one of the two
            // name groups.
            if (triggerNode != null)
            {
                if ((triggerNode.Name == "TrkSysOBTChannelAssignmentListTxEnable_A9517")
                    || (triggerNode.Name == "TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520")
                    || (triggerNode.Name == "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568")
                    || (triggerNode.Name == "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529"))
                {
                    SetTxStartNumberValue(recSet, txEnabledValues, txEndFrequencyMHzValues, txStartFrequencyMHzValues, txSpacingKHzValues);
                }
            }
        }

        /// <summary>
        /// On the first row, Rx spacing and the Rx frequency range follow that row's own Rx enable
        /// flag, given a qualifying band.
        /// </summary>
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004", RecordPos = 0)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012", RecordPos = 0)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029", RecordPos = 0)]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConTrkSysChanAssignRxSpacingApp_1stRecord(INode self)
        {
            // false selects the Rx enable flags in the shared helper.
            return conTrkSysChanAssign1stRecordAssist(self, false);
        }

        /// <summary>
        /// On the second row these fields need Rx enabled on both rows 0 and 1.
        /// </summary>
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004", RecordPos = 1)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012", RecordPos = 1)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029", RecordPos = 1)]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConTrkSysChanAssignRxSpacingApp_2ndRecord(INode self)
        {
            return conTrksysChanAssign2ndRecordAssist(self, false);
        }

        /// <summary>
        /// On the third row all three rows must have Rx enabled.
        /// </summary>
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004", RecordPos = 2)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012", RecordPos = 2)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029", RecordPos = 2)]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool ConTrkSysChanAssignRxSpacingApp_3rdRecord(INode self)
        {
            return conTrksysChanAssign3rdRecordAssist(self, false);
        }
        #endregion

        #region Tx Operation

        /// <summary>
        /// Same row chaining as Rx enable, read from the Tx enable flags: row 0 always, row 1 after
        /// row 0, row 2 after rows 0 and 1, all under a VHF, UHF1 or UHF2 band.
        /// </summary>
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxEnable_A9517")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTrkSysChanAssignTxEnApp(INode self)
        {
            IListField trkSysGeneralTypeIIFrequencyBand = ((self as INodePath).GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment") as INodePath).GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            if ((trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key))
            {
                if ((self.Parent as IRecord).RecNum == 0)
                {
                    return true;
                }
                else if ((self.Parent as IRecord).RecNum == 1)
                {
                    return ((((self.Parent.Parent as IRecSet)[0] as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField).Value);
                }
                else if ((self.Parent as IRecord).RecNum == 2)
                {
                    IBoolField element2 = ((self.Parent.Parent as IRecSet)[0] as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                    IBoolField element3 = ((self.Parent.Parent as IRecSet)[1] as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                    // Both earlier Tx flags must be true; either one off closes row 2.
                    return (element2.Value && element3.Value);
                }
            }
            // Also reached for row numbers above 2, which are never applicable.
            return false;
        }

        /// <summary>
        /// Tx counterpart of the Rx validity rule, with its own two error codes: row 0 must be on,
        /// and with three rows, row 1 may not be off while row 2 is on.
        /// </summary>
        [HostNodeAttribute("Valid", "TrkSysOBTChannelAssignmentListTxEnable_A9517")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTxEnableOnFirstRowMustBeEnabled(INode self)
        {
            if ((self.Parent as IRecord).RecNum == 0)
            {
                if ((self as IBoolField).Value == true)
                {
                    return true;
                }
                else
                {
                    self.SendInvalidError(CPSErrorCodes.TxEnableOnFirstRowMustBeEnabled_600600601);
                    return false;
                }
            }
            else if ((self.Parent as IRecord).RecNum == 1)
            {
                IRecSet recSet = (self.Parent as IRecord).Parent as IRecSet;
                // With fewer than three records, row 1 may be off freely, since there is no later
                // row to leave a gap before.
                if (recSet.TotalNum == 3)
                {
                    IBoolField trkSysOBTChannelAssignmentListTxEnable = self as IBoolField;
                    IBoolField trkSysOBTChannelAssignmentListTxEnable1 = (recSet[2] as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                    if ((trkSysOBTChannelAssignmentListTxEnable.Value == false) && (trkSysOBTChannelAssignmentListTxEnable1.Value == true))
                    {
                        self.SendInvalidError(CPSErrorCodes.TxEnableOnFirstRowMustBeEnabled_600600602);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520", RecordPos = 0)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529", RecordPos = 0)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568", RecordPos = 0)]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTrkSysChanAssignTxSpacingApp_1stRecord(INode self)
        {
            // true makes the shared helper read the Tx enable flag instead of the Rx one.
            return conTrkSysChanAssign1stRecordAssist(self, true);
        }

        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520", RecordPos = 1)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529", RecordPos = 1)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568", RecordPos = 1)]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTrkSysChanAssignTxSpacingApp_2ndRecord(INode self)
        {
            return conTrksysChanAssign2ndRecordAssist(self, true);
        }

        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520", RecordPos = 2)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529", RecordPos = 2)]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568", RecordPos = 2)]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTrkSysChanAssignTxSpacingApp_3rdRecord(INode self)
        {
            return conTrksysChanAssign3rdRecordAssist(self, true);
        }
        #endregion

        #region Rx and Tx
        #region Start Channel Number
        /// <summary>
        /// Start channel numbers are filled in by the value setter. These fields are shown and
        /// editable on the band alone (VHF, UHF1 or UHF2), whatever the row's enable flags are.
        /// </summary>
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListRxStartChannelNumber_A20478")]
        [HostNodeAttribute("Applicable", "TrkSysOBTChannelAssignmentListTxStartChannelNumber_A20479")]
        [HostNodeAttribute("Editable", "TrkSysOBTChannelAssignmentListRxStartChannelNumber_A20478")]
        [HostNodeAttribute("Editable", "TrkSysOBTChannelAssignmentListTxStartChannelNumber_A20479")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]
        public static bool conTrkSysTypeIsIIAndOBTEnabled(INode self)
        {
            IListField trkSysGeneralTypeIIFrequencyBand = ((self as INodePath).GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment") as INodePath).GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            if ((trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key))
            {
                return true; 
            }
            return false;
        }
        #endregion Start Channel Number
        #endregion
        #endregion Channel Assignment
        #endregion Implementation of constraints not used by packages.
        #region TrkSysChanAssignRadioFeatureBothRxTx
        /// <summary>
        /// Returns the chosen enable flag (Tx when TxFlag is true, Rx otherwise) of the row that
        /// owns the node, when the band qualifies; otherwise false.
        /// </summary>
        private static bool conTrkSysChanAssign1stRecordAssist(INode self, bool TxFlag)
        {
            IListField trkSysGeneralTypeIIFrequencyBand = ((self as INodePath).GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment") as INodePath).GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            if ((trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key))
            {
                // Reads the node's own record, unlike the second- and third-row helpers, which
                // index the record set.
                IRecord record =self.Parent as IRecord;
                IBoolField trkSysOBTChannelAssignmentListTxRxEnable;
                if (TxFlag)
                {
                    trkSysOBTChannelAssignmentListTxRxEnable = ((record) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                }
                else
                {
                    trkSysOBTChannelAssignmentListTxRxEnable = ((record) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                }
                return trkSysOBTChannelAssignmentListTxRxEnable.Value;
            }
            return false;
        }
        /// <summary>
        /// Returns true only when rows 0 and 1 both have the chosen flag on and the band qualifies.
        /// It indexes self.RecSet, so both records must exist.
        /// </summary>
        private static bool conTrksysChanAssign2ndRecordAssist(INode self, bool TxFlag)
        {
            IListField trkSysGeneralTypeIIFrequencyBand = ((self as INodePath).GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment") as INodePath).GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            if ((trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key))
            {
                IRecord element = self.RecSet[0];
                IBoolField trkSysOBTChannelAssignmentListTxRxEnable1;
                if (TxFlag)
                {
                    trkSysOBTChannelAssignmentListTxRxEnable1 = ((element) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                }
                else
                {
                    trkSysOBTChannelAssignmentListTxRxEnable1 = ((element) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                }

                IRecord element1 = self.RecSet[1];
                IBoolField trkSysOBTChannelAssignmentListTxRxEnable2;
                if (TxFlag)
                {
                    trkSysOBTChannelAssignmentListTxRxEnable2 = ((element1) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                }
                else
                {
                    trkSysOBTChannelAssignmentListTxRxEnable2 = ((element1) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                }

                // Both flags must be true, e.g. row 0 on and row 1 off gives false.
                return ((trkSysOBTChannelAssignmentListTxRxEnable1.Value) && (trkSysOBTChannelAssignmentListTxRxEnable2.Value));
            }
            return false;
        }
        /// <summary>
        /// Third-row version of the same rule: all three records must exist and have the chosen
        /// flag on, under a qualifying band.
        /// </summary>
        private static bool conTrksysChanAssign3rdRecordAssist(INode self, bool TxFlag)
        {
            IListField trkSysGeneralTypeIIFrequencyBand = ((self as INodePath).GetIntraTopSetRecord("CommonTypeIIFixedNetworkEquipment") as INodePath).GetField("TrkSysGeneralTypeIIFrequencyBand_A12491") as IListField;
            if ((trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_VHF.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF1.Key)
                || (trkSysGeneralTypeIIFrequencyBand.Value == CommonTrkSysGeneralTypeIIFrequencyBand_A12491_Lov.ID_UHF2.Key))
            {
                IRecord element = self.RecSet[0];
                IBoolField trkSysOBTChannelAssignmentListTxRxEnable1;
                if (TxFlag)
                {
                    trkSysOBTChannelAssignmentListTxRxEnable1 = ((element) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                }
                else
                {
                    trkSysOBTChannelAssignmentListTxRxEnable1 = ((element) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                }

                IRecord element1 = self.RecSet[1];
                IBoolField trkSysOBTChannelAssignmentListTxRxEnable2;
                if (TxFlag)
                {
                    trkSysOBTChannelAssignmentListTxRxEnable2 = ((element1) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                }
                else
                {
                    trkSysOBTChannelAssignmentListTxRxEnable2 = ((element1) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                }

                IRecord element2 = self.RecSet[2];
                IBoolField trkSysOBTChannelAssignmentListTxRxEnable3;
                if (TxFlag)
                {
                    trkSysOBTChannelAssignmentListTxRxEnable3 = ((element2) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField;
                }
                else
                {
                    trkSysOBTChannelAssignmentListTxRxEnable3 = ((element2) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField;
                }

                // A single false flag among the three rows closes the third row.
                return ((trkSysOBTChannelAssignmentListTxRxEnable1.Value) && (trkSysOBTChannelAssignmentListTxRxEnable2.Value) && (trkSysOBTChannelAssignmentListTxRxEnable3.Value));
            }
            return false;
        }

        /// <summary>
        /// Rx numbering starts at 380, and each later row starts right after the previous row's
        /// channels. A row's channel count is (end - start) / spacing + 1 with integer division.
        /// For example, row 0 with a converted range of 100 and spacing 25 has 5 channels, so row 1
        /// starts at 385.
        /// </summary>
        private static void SetRxStrartNumberValue(IRecSet recSet, List<bool> rxEnabledValues, List<int> rxEndFrequencyMHzValues, List<int> rxStartFrequencyMHzValues, List<int> rxSpacingKHzValues)
        {
            int firstRecRxStartNumber = 380;
            int secondRecRxStartNumber = 380;
            int thirdRecRxStartNumber = 380;

            // Row 2 reads the start number stored while handling row 1, so records must be
            // enumerated in RecNum order for the running sum to hold.
            foreach (IRecord record in recSet)
            {
                switch (record.RecNum)
                {
                    case 0:
                        (((record) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxStartChannelNumber_A20478") as IIntegerField).Value = firstRecRxStartNumber;
                        break;
                    case 1:
                        {
                            // Row 1 continues the numbering only when its own Rx is enabled and
                            // row 0's end is not below its start; otherwise it falls back to 380.
                            if ((rxEnabledValues[1]) && (rxEndFrequencyMHzValues[0] >= rxStartFrequencyMHzValues[0]))
                            {
                                // Integer division drops a partial step: a range of 110 with
                                // spacing 25 gives 110 / 25 + 1 = 5 channels, the same as a range
                                // of 100.
                                int firstRecRxChannelNumber = ((rxEndFrequencyMHzValues[0] - rxStartFrequencyMHzValues[0]) / rxSpacingKHzValues[0]) + 1;
                                secondRecRxStartNumber = firstRecRxStartNumber + firstRecRxChannelNumber;
                            }
                            else
                            {
                                secondRecRxStartNumber = 380;
                            }
                            (((record) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxStartChannelNumber_A20478") as IIntegerField).Value = secondRecRxStartNumber;
                        }
                        break;
                    case 2:
                        {
                            // Builds on row 1's stored start, which is 380 if row 1 fell back. For
                            // example, row 1 starting at 385 with a range of 75 and spacing 25 (4
                            // channels) puts row 2 at 389.
                            if ((rxEnabledValues[2]) && (rxEndFrequencyMHzValues[1] >= rxStartFrequencyMHzValues[1]))
                            {
                                int secondRecRxChannelNumber = ((rxEndFrequencyMHzValues[1] - rxStartFrequencyMHzValues[1]) / rxSpacingKHzValues[1]) + 1;
                                thirdRecRxStartNumber = secondRecRxStartNumber + secondRecRxChannelNumber;
                            }
                            else
                            {
                                thirdRecRxStartNumber = 380;
                            }
                            (((record) as INodePath).GetField("TrkSysOBTChannelAssignmentListRxStartChannelNumber_A20478") as IIntegerField).Value = thirdRecRxStartNumber;
                        }
                        break;
                    // Records beyond the third keep whatever start number they had.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Reads every row's Rx enable flag, end and start frequency, and spacing into the lists,
        /// one entry per record. The decimal frequencies are converted to integers, and the spacing
        /// choice string to its CP value, so that the channel count can be done in integer
        /// arithmetic.
        /// </summary>
        private static void RegisterRxStartNumberTriggerFields(IRecSet recSet, ref List<bool> rxEnabledValues, ref List<int> rxEndFrequencyMHzValues, ref List<int> rxStartFrequencyMHzValues, ref List<int> rxSpacingKHzValues)
        {
            foreach (IRecord record in recSet)
            {
                rxEnabledValues.Add(((record as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEnable_A9001") as IBoolField).Value);
                IDecimalField rxEndFrequencyMHz = ((record as INodePath).GetField("TrkSysOBTChannelAssignmentListRxEndFrequencyMHz_A9012") as IDecimalField);
                IDecimalField rxStartFrequencyMHz = ((record as INodePath).GetField("TrkSysOBTChannelAssignmentListRxStartFrequencyMHz_A9029") as IDecimalField);
                IListField rxSpacingKHZ = ((record as INodePath).GetField("TrkSysOBTChannelAssignmentListRxSpacingKHz_A9004") as IListField);
                rxEndFrequencyMHzValues.Add(ConstraintUtility.FrequencyConvertBack(rxEndFrequencyMHz.Value));
                rxStartFrequencyMHzValues.Add(ConstraintUtility.FrequencyConvertBack(rxStartFrequencyMHz.Value));
                rxSpacingKHzValues.Add(rxSpacingKHZ.ValueChoiceMap.FindCPValueByStringValue(rxSpacingKHZ.Value));
            }
        }

        /// <summary>
        /// Tx numbering follows the Rx scheme but starts at 0. For example, row 0 with a converted
        /// range of 50 and spacing 25 has 3 channels, so row 1's Tx start is 3.
        /// </summary>
        private static void SetTxStartNumberValue(IRecSet recSet, List<bool> txEnabledValues, List<int> txEndFrequencyMHzValues, List<int> txStartFrequencyMHzValues, List<int> txSpacingKHzValues)
        {
            int firstRecTxStartNumber = 0;
            int secondRecTxStartNumber = 0;
            int thirdRecTxStartNumber = 0;

            foreach (IRecord record in recSet)
            {
                switch (record.RecNum)
                {
                    // The first row's Tx start is always 0.
                    case 0:
                        (((record) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxStartChannelNumber_A20479") as IIntegerField).Value = firstRecTxStartNumber;
                        break;
                    case 1:
                        {
                            // Same condition as for Rx: row 1 must have Tx enabled and row 0's end
                            // must not be below its start, else it falls back to 0.
                            if ((txEnabledValues[1]) && (txEndFrequencyMHzValues[0] >= txStartFrequencyMHzValues[0]))
                            {
                                int firstRecTxChannelNumber = ((txEndFrequencyMHzValues[0] - txStartFrequencyMHzValues[0]) / txSpacingKHzValues[0]) + 1;
                                // Because row 0 starts at 0, row 0's channel count is itself the
                                // next start.
                                secondRecTxStartNumber = firstRecTxChannelNumber;
                            }
                            else
                            {
                                secondRecTxStartNumber = 0;
                            }
                            (((record) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxStartChannelNumber_A20479") as IIntegerField).Value = secondRecTxStartNumber;
                        }
                        break;
                    case 2:
                        {
                            if ((txEnabledValues[2]) && (txEndFrequencyMHzValues[1] >= txStartFrequencyMHzValues[1]))
                            {
                                // Row 2 continues from row 1's Tx start, or from 0 if row 1 fell
                                // back. For example, row 1 at 3 plus 2 channels gives 5.
                                int secondRecTxChannelNumber = ((txEndFrequencyMHzValues[1] - txStartFrequencyMHzValues[1]) / txSpacingKHzValues[1]) + 1;
                                thirdRecTxStartNumber = secondRecTxStartNumber + secondRecTxChannelNumber;
                            }
                            else
                            {
                                thirdRecTxStartNumber = 0;
                            }
                            (((record) as INodePath).GetField("TrkSysOBTChannelAssignmentListTxStartChannelNumber_A20479") as IIntegerField).Value = thirdRecTxStartNumber;
                        }
                        break;
                    // Any other record number is left unchanged.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Tx counterpart of the Rx collector. It reads the Tx enable, frequency and spacing
        /// fields, so index i holds the values of the i-th enumerated record.
        /// </summary>
        private static void RegisterTxStartNumberTriggerFields(IRecSet recSet, ref List<bool> txEnabledValues, ref List<int> txEndFrequencyMHzValues, ref List<int> txStartFrequencyMHzValues, ref List<int> txSpacingKHzValues)
        {
            foreach (IRecord record in recSet)
            {
                txEnabledValues.Add(((record as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEnable_A9517") as IBoolField).Value);
                IDecimalField txEndFrequencyMHz = ((record as INodePath).GetField("TrkSysOBTChannelAssignmentListTxEndFrequencyMHz_A9529") as IDecimalField);
                IDecimalField txStartFrequencyMHz = ((record as INodePath).GetField("TrkSysOBTChannelAssignmentListTxStartFrequencyMHz_A9568") as IDecimalField);
                IListField txSpacingKHZ = ((record as INodePath).GetField("TrkSysOBTChannelAssignmentListTxSpacingKHz_A9520") as IListField);
                txEndFrequencyMHzValues.Add(ConstraintUtility.FrequencyConvertBack(txEndFrequencyMHz.Value));
                txStartFrequencyMHzValues.Add(ConstraintUtility.FrequencyConvertBack(txStartFrequencyMHz.Value));
                // The spacing is stored as its CP value, taken from the choice map of the selected
                // string, and this value is the divisor in the channel count.
                txSpacingKHzValues.Add(txSpacingKHZ.ValueChoiceMap.FindCPValueByStringValue(txSpacingKHZ.Value));
            }
        }
        #endregion TrkSysChanAssignRadioFeatureBothRxTx
    }
}
