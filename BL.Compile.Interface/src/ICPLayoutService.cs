/*
 * Contract that checks whether fields exist for a product family, version and model number, either
 * one field at a time or as a map from field name to FieldStatus.
 */
using System.Collections.Generic;

using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    public interface ICPLayoutService
    {
        FieldStatus CheckFieldExist(ProductFamily productFamily, string version, string modelNumber, string fieldName);
        Dictionary<string, FieldStatus> GenFieldStatusMap(ProductFamily productFamily, string version, string modelNumber);
    }
}
