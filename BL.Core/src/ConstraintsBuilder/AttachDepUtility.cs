using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Core.ConstraintsBuilder
{
    /// <summary>
    /// Attaches the rule constraints of the PAC's constraint map to the nodes the constructor builds: a field gets
    /// the methods hosted by its name in its set's classes, a record set those hosted by "RecSet". A method whose
    /// product/version sections all start after the maximum supported version is not attached.
    /// </summary>
    public class AttachDepUtility
    {
        private readonly ConstraintMap constraintMap;

        private readonly BLVersion maxSupportedVersion;

        public AttachDepUtility(PACType pac, string maxSupportedVersion)
        {
            this.constraintMap = (ConstraintMap)ConstraintMapManager.Instance.CurConstraingMap(pac);
            if (!string.IsNullOrEmpty(maxSupportedVersion))
            {
                this.maxSupportedVersion = new BLVersion(maxSupportedVersion);
            }
        }

        public void AttachRecSet(IRecSet recSet)
        {
            Attach(recSet, recSet.Name, Attri.RECORDSET);
        }

        /// <summary>
        /// A field whose rules include a ValidAll method also gets its set's proxy node, through which the set
        /// validates that field of all its records at once.
        /// </summary>
        public void AttachField(IField field)
        {
            Attach(field, field.RecSet.Name, field.Name);
            ((INodeInternal)field).ValidateAllCons_Initialize();
        }

        private void Attach(INode node, string setName, string nodeName)
        {
            var consData = constraintMap.Retrieve(setName, nodeName);
            if (consData == null)
            {
                return;
            }

            var attached = consData.Where(kv => IsSupported(kv.Value)).ToList();
            if (attached.Count > 0)
            {
                node.ConsData = attached;
            }
        }

        private bool IsSupported(ConsMethodInfo info)
        {
            if (maxSupportedVersion == null || info.LstProductCPVersion == null || info.LstProductCPVersion.Any(s => !s.IsCPVersionSensitive))
            {
                return true;
            }

            return info.LstProductCPVersion.Any(s => s.Version.StartsWith("-") || !(maxSupportedVersion < new BLVersion(s.Version.Split('-')[0])));
        }
    }
}
