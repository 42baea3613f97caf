using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Core.ConstraintsBuilder
{
    /// <summary>
    /// The rule constraints of one PAC, read from the [ConstraintSettingClass] classes of its constraint assemblies.
    /// </summary>
    public interface IConstraintMap
    {
        /// <summary>
        /// set name -> host node name (a field, or "RecSet" for the set itself) -> (con type, method)
        /// </summary>
        IDictionary<string, IDictionary<string, IList<KeyValuePair<string, ConsMethodInfo>>>> DicSetFieldMethodMethodInfo { get; }

        /// <summary>
        /// Every constraint method declared for the set, once each.
        /// </summary>
        IList<ConsMethodInfo> RetrievePerSetDepMethodInfo(string setName);

        /// <summary>
        /// The methods ("Class_Method") of the set whose logic is split: one host node and con type served by
        /// methods of more than one class.
        /// </summary>
        IList<string> RetrieveSplitLogicData(string setName);

        /// <summary>
        /// The method of that name in the constraint class of that name, or null.
        /// </summary>
        ConsMethodInfo GetConsMethodInfo(string className, string methodName);
    }
}
