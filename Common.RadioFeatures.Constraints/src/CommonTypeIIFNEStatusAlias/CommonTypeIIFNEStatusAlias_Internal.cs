/*
 * Holds validation and edit rules for the status-alias number field. A general rule limits the
 * number to the range 1 through 8. Two rules marked with ProductCPVersionAttribute for the XTS
 * family tie the number to the record's position and block editing. The two Valid rules target the
 * same field, and each raises its own error code on failure.
 */
using BL.Core.Interface;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Common.RadioFeatures.Constraints.CommonTypeIIFNEStatusAlias
{
    [ConstraintSettingClassAttribute("CommonTypeIIFNEStatusAlias", ConstraintLevel.Internal)]
    public static class CommonTypeIIFNEStatusAlias_Internal
    {
        #region conSetMinAndMaxForStatusNumBasedOnSystemType
        [HostNodeAttribute("Valid", "TrkSysStatusAliasStatusAliasNumber_A9190")]
        [ReferSetAttribute("CommonTypeIIFixedNetworkEquipment")]

        /// <summary>
        /// The min value is 1, the max value is 8.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool conSetMinAndMaxForStatusNumBasedOnSystemType(INode self)
        {
            IIntegerField statusAliasNumIntegerField = self as IIntegerField;
            // Both bounds are inclusive, so 8 passes and 9 fails. The ReferSetAttribute on this
            // rule is not used in its body.
            if (statusAliasNumIntegerField.Value >= 1 && statusAliasNumIntegerField.Value <= 8)
            {
                return true;
            }
            self.SendInvalidError(CPSErrorCodes.TRK_PERTG_STATUS_ALIAS_NUMBER);
            return false;
        }
        #endregion

        #region StatusAliasNumber_valid
        [HostNodeAttribute("Valid", "TrkSysStatusAliasStatusAliasNumber_A9190")]
        [ProductCPVersionAttribute(Product = ProductFamily.XTS)]
        /// <summary>
        /// The index of the status alias number.
        /// </summary>
        /// <param name="self">Represents the specified node.</param>
        /// <returns></returns>
        public static bool StatusAliasNumber_valid(INode self)
        {
            var record = self.Parent as IRecord;
            // The number must equal RecNum plus one, so a record with RecNum 0 needs 1 and a
            // record with RecNum 2 needs 3. Any other value raises the index error.
            if ((self as IIntegerField).Value != (record.RecNum + 1))
            {
                self.SendInvalidError(CPSErrorCodes.TRK_PERTG_STATUS_ALIAS_NUMBER_INDEX);
                return false;
            }

            return true;
        }
        #endregion

        #region StatusAliasNumber_edit
        [HostNodeAttribute("Editable", "TrkSysStatusAliasStatusAliasNumber_A9190")]
        [ProductCPVersionAttribute(Product = ProductFamily.XTS)]
        /// <summary>
        /// The index of the status alias number.
        /// </summary>
        /// <param name="self">Represents the specified node.</param>
        /// <returns>return false always.</returns>
        public static bool StatusAliasNumber_edit(INode self)
        {
            // Always false, so the number cannot be edited by hand. Because it must equal the
            // record position, it stays fixed to that position.
            return false;            
        }
        #endregion
    }
}
