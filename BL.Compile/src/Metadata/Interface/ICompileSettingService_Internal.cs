/*
 * Adds access to one product family's loaded compile settings: the virtual field map, the feature
 * identifiers, the converter map and the alias lookup.
 */
using BL.Compile.Interface.Interface;

namespace BL.Compile.Metadata.Interface
{
    public interface ICompileSettingService_Internal : ICompileSettingService
    {
        VirtualCPFieldMap GetVirtualCPFieldMap();

        System.Collections.Generic.List<FeatureIdentifier> GetFeatureIdentifierList();

        ConverterMap GetConverterMap();

        AliasItemMap FindContainerItemName(string itemName);
    }
}
