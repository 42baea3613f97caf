/*
 * Selects recset resolvers for CP list entries: only BLRecsetResolverAttribute instances not
 * flagged IsCPRecordResolver qualify, the complement of CPRecordResolverCallback's filter.
 */
using BL.Compile.Definitions;
using BL.Core.Interface;
using BL.Compile.Engine;
using BL.Compile.Interface;
using BL.Compile.Interface.Converters;
using BL.Compile.Metadata;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Service.Callback
{
    internal class CPListEntryResolverCallback : IdentifiedCallback<FindMappedBLRecsetForCPListEntry, BLRecsetResolverAttribute>
    {
        public override bool IsTargetAttribute(BL.Compile.Interface.BLRecsetResolverAttribute attr)
        {
 	        return !attr.IsCPRecordResolver;
        }
    }
}
