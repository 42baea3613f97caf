/*
 * Keeps the talkgroup references in a trunking personality's talkgroup record set consistent. A
 * reference counts as a duplicate when the talkgroups it selects share the same key string.
 * Talkgroup_Valid checks one reference against the other records of its set, and
 * conTrkPerTalkgroupValidity checks the whole set in one pass. When the personality's system field
 * changes, UpateTrkperTalkgroupReference re-points every reference at a talkgroup of the new
 * system's fixed network equipment. It gets those talkgroups from GetTalkgroupMap.
 */
namespace Common.RadioFeatures.Constraints.CommonTypeIITrunkingTalkgroup
{
    using BL.Core.Interface;
    using BL.Utility;
    using Pritatro.Common.CustomException;
    using Pritatro.CommonCPS.Server.EntityModel;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Common Type II Trunking Talkgroup External Constraints
    /// </summary>
    [ConstraintSettingClass("CommonTypeIITrunkingTalkgroup", ConstraintLevel.External)]
    public class CommonTypeIITrunkingTalkgroup_External
    {
        /// <summary>
        /// Talkgroup_s the valid.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>the result</returns>
        [HostNode("Valid", "TrkPerTalkgroup_42163")]
        [ReferSet("CommonTypeIIFNETalkgroup")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ProductCPVersion(
            Product = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.ASTRO25)]
        public static bool Talkgroup_Valid(INode self)
        {
            string talkgroupId = string.Empty;
            IRefField curTalkgroup = self as IRefField;
            if (curTalkgroup.SelRecord != null)
            {
                talkgroupId = (curTalkgroup.SelRecord.GetChild(
                        TerminalConstants.TrkSysGeneralKeyofTrunkingTalkgroup_A20742) as IStrField).Value;
            }
            else
            {
                // A reference with no selected talkgroup cannot clash with any other, so it is
                // valid.
                return true;
            }

            // Cropped: can't be set to the same value.
            foreach (IRecord record in curTalkgroup.Parent.Parent as IRecSet)
            {
                // The field's own record is skipped by UUID; compared with itself it would always
                // look like a duplicate.
                if (((curTalkgroup.Parent) as IRecord).UUID == record.UUID)
                {
                    continue;
                }

                IRefField otherTalkgroup = record.GetChild(TerminalConstants.TrkPerTalkgroup_42163) as IRefField;
                // Other records with nothing selected are ignored, so several empty references
                // never fail.
                if (otherTalkgroup.SelRecord != null)
                {
                    if ((otherTalkgroup.SelRecord.GetChild
                        (TerminalConstants.TrkSysGeneralKeyofTrunkingTalkgroup_A20742) as IStrField).Value
                        == talkgroupId)
                    {
                        // Checking stops at the first clash found, which reports the error and
                        // fails validation.
                        self.SendInvalidError(CPSErrorCodes.DUPLICATE_TALKGROUP_IN_TRKPERTALKGROUP);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Cons the trk per talkgroup validity.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns>the result</returns>
        [HostNode("Valid", "RecSet")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFNETalkgroup")]
        [ProductCPVersion(
            Product = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.ASTRO)]
        public static bool conTrkPerTalkgroupValidity(INode self)
        {
            IRecSet talkgroupSet = self as IRecSet;
            // Holds the keys seen so far, so the second record with a key fails; for keys "A",
            // "B", "A" validation fails on the third record.
            HashSet<string> usedtalkgroup = new HashSet<string>();
            foreach (IRecord trkPerTalkgroup in talkgroupSet)
            {
                IRefField trkPerTalkgroupId = trkPerTalkgroup.GetField(TerminalConstants.TrkPerTalkgroup_42163) as IRefField;
                // Records with no selected talkgroup add nothing to the set, so any number of them
                // may exist.
                if (trkPerTalkgroupId.SelRecord != null)
                {
                    string talkgoupId = (trkPerTalkgroupId.SelRecord.GetField(TerminalConstants.TrkSysGeneralKeyofTrunkingTalkgroup_A20742) as IStrField).Value;
                    if (usedtalkgroup.Contains(talkgoupId))
                    {
                        // TrkPerTalkgroup contains duplicate talkgroup index.
                        self.SendInvalidError(CPSErrorCodes.DUPLICATE_TALKGROUP_REFERENCE_IN_TRKPERTALKGROUP);
                        return false;
                    }

                    usedtalkgroup.Add(talkgoupId);
                }
            }

            return true;
        }

        /// <summary>
        /// Updates the TrkPerTalkgroup reference.
        /// Use TrkperTalkgroup1 instead of selecting from the TrkperTalkgroup combo,if
        /// 1.All the possible FNETalkgroups of the current TrunkingSystem are outside that combo.
        /// 2.The value of the current TrkperTalkgroup is null.
        /// </summary>
        /// <param name="self">The node.</param>
        /// <param name="trigger">The trigger.</param>
        [HostNode(Attri.ActiveValueSetter, "RecSet")]
        [Trigger(SetName = "CommonTypeIITrunkingPersonality", FieldName = "TrkPerGeneralSystem_A9237")]
        [ReferSet("CommonTypeIITrunkingPersonality")]
        [ReferSet("CommonTypeIITrunkingSystem")]
        [ReferSet("CommonTypeIIFixedNetworkEquipment")]
        [ReferSet("CommonTypeIIFNETalkgroup")]
        public static void UpateTrkperTalkgroupReference(INode self, INode trigger)
        {
            IRecSet talkgroupPerSet = self as IRecSet;
            Dictionary<string, IRecord> talkgroupMap = null;
            Dictionary<int, IRecord> talkgroupIndexMap = null;
            // With no trigger node, the set is left unchanged.
            if (trigger != null)
            {
                for (int i = 0; i < talkgroupPerSet.TotalNum; i++)
                {
                    IRecord talkgroupPerRec = talkgroupPerSet[i];
                    // The maps are built once, on the first record, so an empty set never reads
                    // the system at all.
                    if (talkgroupMap == null)
                    {
                        talkgroupMap = GetTalkgroupMap(trigger, out talkgroupIndexMap);
                    }
                    
                    IRefField talkgroupRef = talkgroupPerRec.GetChild(TerminalConstants.TrkPerTalkgroup_42163) as IRefField;
                    IRecord talkgroupRec = talkgroupRef.SelRecord;
                    // A record with nothing selected is looked up with the empty key.
                    string key = string.Empty;
                    if (talkgroupRec != null)
                    {
                        key = (talkgroupRec.GetField(TerminalConstants.TrkSysGeneralKeyofTrunkingTalkgroup_A20742) as IStrField).Value;
                    }

                    // if a valid talkgroup is selected, use it to map TrkperTalkgroup to FNETalkgroup.
                    if (talkgroupMap != null && talkgroupMap.ContainsKey(key))
                    {
                        (talkgroupPerRec.GetChild(TerminalConstants.TrkPerTalkgroup_42163) as IRefField).Value = talkgroupMap[key].UUID;
                    }
                    else if (talkgroupIndexMap != null && talkgroupIndexMap.ContainsKey(i))
                    {
                        (talkgroupPerRec.GetChild(TerminalConstants.TrkPerTalkgroup_42163) as IRefField).Value = talkgroupIndexMap[i].UUID;
                    }
                    else if (talkgroupIndexMap != null && talkgroupIndexMap.ContainsKey(0))
                    {
                        (talkgroupPerRec.GetChild(TerminalConstants.TrkPerTalkgroup_42163) as IRefField).Value = talkgroupIndexMap[0].UUID;
                    }
                    else
                    {
                        (talkgroupPerRec.GetChild(TerminalConstants.TrkPerTalkgroup_42163) as IRefField).Value = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the talkgroup map.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="talkgroupIndexMap">The talkgroup index map.</param>
        /// <returns>The talkgroup map</returns>
        private static Dictionary<string, IRecord> GetTalkgroupMap(INode trigger, out Dictionary<int, IRecord> talkgroupIndexMap)
        {
            // Both maps stay null unless the trigger is a reference field with a selected system,
            // an equipment reference and a talkgroup set.
            Dictionary<string, IRecord> talkgroupMap = null;
            IRefField systemField = trigger as IRefField;
            // An out parameter must be assigned on every path, including the early null cases.
            talkgroupIndexMap = null;
            if (systemField != null)
            {
                IRecord systemRec = systemField.SelRecord;
                if (systemRec != null)
                {
                    IRefField fneField = systemRec.GetField(TerminalConstants.TrkSysFixedNetworkEquipment_42165) as IRefField;
                    if (fneField != null)
                    {
                        IRecord fneRec = fneField.SelRecord;
                        if (fneRec != null)
                        {
                            // The talkgroups come from the CommonTypeIIFNETalkgroup record set
                            // obtained from the system's selected fixed network equipment record.
                            IRecSet talkgroupSet = fneRec.GetRecSetFromSelf("CommonTypeIIFNETalkgroup");
                            if (talkgroupSet != null)
                            {
                                for (int i = 0; i < talkgroupSet.TotalNum; i++)
                                {
                                    IRecord talkgroupRec = talkgroupSet[i];
                                    string key = (talkgroupRec.GetField(TerminalConstants.TrkSysGeneralKeyofTrunkingTalkgroup_A20742) as IStrField).Value;
                                    if (talkgroupMap == null)
                                    {
                                        talkgroupMap = new Dictionary<string, IRecord>();
                                    }

                                    // If two talkgroups share a key, the earlier one, by index, is
                                    // the one matched by key.
                                    if (!talkgroupMap.ContainsKey(key))
                                    {
                                        talkgroupMap.Add(key, talkgroupRec);
                                    }

                                    // The index map is created together with the key map, so both
                                    // are null or both are filled.
                                    if (talkgroupIndexMap == null)
                                    {
                                        talkgroupIndexMap = new Dictionary<int, IRecord>();
                                    }

                                    // The index map is keyed by position 0 to TotalNum minus 1,
                                    // which backs the position-based fallback in the caller.
                                    if (!talkgroupIndexMap.ContainsKey(i))
                                    {
                                        talkgroupIndexMap.Add(i, talkgroupRec);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Null is returned when no talkgroups were found, and the caller then uses its final
            // branch and clears each reference.
            return talkgroupMap;
        }
    }
}
