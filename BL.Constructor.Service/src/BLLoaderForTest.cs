using System.Collections.Generic;
using BL.Constructor.Attribute;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.ConstraintsBuilder;

namespace BL.Constructor.Service
{
    /// <summary>
    /// Below API is added for API layer should only care about service layer API. 
    /// </summary>
    class BLLoaderForTest : IBLLoaderForTest
    {
        /// <summary>
        /// Current PAC is BT based on PPA,HPG;PAC..
        /// </summary>
        private PACType _curPac;

        /// <summary>
        /// constraintMap Model 
        /// </summary>
        private IConstraintMap constraintMap;

        /// <summary>
        /// Initializes a new instance and loads the constraint map of the PAC.
        /// </summary>
        public BLLoaderForTest(PACType pacType)
        {
            _curPac = pacType;
            constraintMap = ConstraintMapManager.Instance.CurConstraingMap(_curPac); 
        }
        /// <summary>
        /// Retrieves per set dep method information.
        /// </summary>
        /// <param name="setName">The set name.</param>
        public IList<ConsMethodInfo> RetrievePerSetDepMethodInfo(string setName)
        {
            return constraintMap.RetrievePerSetDepMethodInfo(setName);
        }

        /// <summary>
        /// Retrieves the split logic method information.
        /// </summary>
        /// <param name="setName">The set name.</param>
        public IList<string> RetrieveSplitLogicMethodInfo(string setName)
        {
            return constraintMap.RetrieveSplitLogicData(setName);
        }
        /// <summary>
        /// Get Constructor Method Info Data
        /// </summary>
        public ConsMethodInfo GetConsMethodInfo(string TestClass, string TestConstraint)
        {
            return constraintMap.GetConsMethodInfo(TestClass, TestConstraint);
        }
        ///<summary>
		///Get Supported Constraints
		///</summary>
        public IDictionary<string, IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>>> GetConstraintMap()
        {
            return constraintMap.DicSetFieldMethodMethodInfo;
        }
	}
}
