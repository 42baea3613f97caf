/*
 * Holds one radio system's identity and settings. The constructor copies all ten arguments into
 * fields, and the getters expose them. SystemKeyType works out, from the system type and coverage,
 * which kind of system key applies to the system. Only ShuffledBandPlan can be changed after
 * construction. No argument is validated, so null or out-of-range values are stored as given.
 */
using ASK.Interface;

namespace ASKLib
{
    public class AskSystem : IAskSystem
    {
        private string uuid;
        private int sysId;
        private int wacnId;
        private AskSystemType sysType;
        private AskSystemSubType sysSubType;
        private AskTrkSysCoverageType sysCoverageType;
        private bool shuffledBandPlan;
        private bool expandedMDCIDRange;

        private int radioID;
        private string radioName;

        public AskSystem(string systemUuid, string systemRadioName, int systemId,
            int systemWacnId, int systemradioID, AskSystemType systemType, AskSystemSubType systemSubType,
            AskTrkSysCoverageType coverageType, bool shuffledBandPlanEnabled, bool expandedMDCIDRangeEnabled)
        {
            uuid = systemUuid;
            radioName = systemRadioName;
            sysId = systemId;
            wacnId = systemWacnId;
            radioID = systemradioID;
            sysType = systemType;
            sysSubType = systemSubType;
            sysCoverageType = coverageType;

            shuffledBandPlan = shuffledBandPlanEnabled;
            expandedMDCIDRange = expandedMDCIDRangeEnabled;
        }

        public string SystemUuid
        {
            get { return uuid; }
        }
        public int SystemId
        {
            get { return sysId; }
        }
        public int WacnId
        {
            get { return wacnId; }
        }
        public AskSystemType SystemType
        {
            get { return sysType; }
        }
        public AskSystemSubType SystemSubType
        {
            get { return sysSubType; }
        }
        public AskTrkSysCoverageType CoverageType
        {
            get { return sysCoverageType; }
        }

        /// <summary>
        /// ASTRO with WIDEAREA coverage gives WACN, ASTRO with any other coverage gives REGULAR,
        /// CNS gives CustomerProgram, and every other type gives NONE. For example, an ASTRO system
        /// with WIDEAREA coverage reports WACN; ValidateAstroIndividualId follows the same split
        /// and uses WacnId rather than SystemId for such a system.
        /// </summary>
        public KeyType SystemKeyType
        {
            get
            {
                if (sysType == AskSystemType.ASTRO)
                {
                    if (sysCoverageType == AskTrkSysCoverageType.WIDEAREA)
                    {
                        return KeyType.WACN;
                    }
                    else
                        return KeyType.REGULAR;
                }
                else if (sysType == AskSystemType.CNS)
                {
                    return KeyType.CustomerProgram;
                }
                else
                    return KeyType.NONE;
            }
        }
        /// <summary>
        /// This is the only property with a setter; every other value is fixed when the object is
        /// constructed.
        /// </summary>
        public bool ShuffledBandPlan
        {
            get
            {
                return shuffledBandPlan;
            }
            set
            {
                shuffledBandPlan = value;
            }
        }

        public string Name
        {
            get { return radioName; }
        }
        public int RadioId
        {
            get { return radioID; }
        }

        public bool ExpandedMDCIDRange
        {
            get { return expandedMDCIDRange; }
        }
    }
}
