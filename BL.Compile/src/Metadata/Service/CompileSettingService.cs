/*
 * Loads one product family's compile settings from five repository resources and hands them out on
 * request. The constructor takes the family's RF handler service and at once loads the feature
 * maps, the feature classification, the virtual CP field map, the alias item maps and the
 * converter map. Each resource name is the repository's feature-map prefix plus a fixed file name.
 * The two maps parsed here with XmlDocument become lists, and the other three come back as objects
 * from GetResourceData. Any load failure escapes the constructor, so no partly loaded service is
 * returned.
 */
using System.Collections.Generic;
using BL.Compile.Data;
using BL.Compile.Definitions.Interface;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Compile.Interface.Interface;
using System;
using BL.Compile.Definitions.RFHandler;
using BL.Compile.Metadata.Interface;
using System.Xml;

namespace BL.Compile.Metadata.Service
{
    internal class CompileSettingService : ICompileSettingService_Internal
    {
        IRFHandlerService _rfHandlerService;
        FeatureClassify _featureClassify;
        VirtualCPFieldMap _virtualCPFieldMap;
        ConverterMap _converterMap;
        List<FeatureMap> _featureMaps = new List<FeatureMap>();
        List<AliasItemMap> _aliasItemMap = new List<AliasItemMap>();

        /// <summary>
        /// The order of the five loaders does not matter, as each one reads only the RF handler
        /// service and none reads another's result.
        /// </summary>
        internal CompileSettingService(IRFHandlerService rfHandlerService)
        {
            this._rfHandlerService = rfHandlerService;

            LoadFeatureMap();
            LoadFeatureClassify();
            LoadVirtualCPFieldMap();
            LoadAliasItemMap();
            LoadConverterMap();
        }

        public VirtualCPFieldMap GetVirtualCPFieldMap()
        {
            return this._virtualCPFieldMap;
        }

        /// <summary>
        /// Returns the deserialized list itself, so every caller shares it and can change it.
        /// </summary>
        public List<FeatureIdentifier> GetFeatureIdentifierList()
        {
            return this._featureClassify.FeatureIdentifierList;
        }

        public ConverterMap GetConverterMap()
        {
            return this._converterMap;
        }

        /// <summary>
        /// Uses an exact, case-sensitive match on AliasItemName and returns the first matching
        /// entry in file order, or null when none matches.
        /// </summary>
        public AliasItemMap FindContainerItemName(string itemName)
        {
            return _aliasItemMap.Find(s => s.AliasItemName == itemName);
        }

        private void LoadFeatureMap()
        {
            // For example, prefix P gives the resource name "PFeatureIdMap.xml"; the prefix must
            // include any separator itself.
            var path = _rfHandlerService.GetRepositoryManager().RetrieveFeatureMapResPrefix() + "FeatureIdMap.xml";
            var res = _rfHandlerService.GetRepositoryManager().GetResourceStream(path);
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver keeps XmlDocument from fetching external DTDs or entities that
                // the resource refers to.
                doc.XmlResolver = null;
                doc.Load(res);
                // The path is relative to the document, so the root element must be FeatureMaps. A
                // FeatureMap that lacks any of the four attributes gets null from Attributes[...]
                // and throws. Relationship is parsed ignoring case, so "contain" gives Contain,
                // and an unknown name throws.
                foreach (XmlNode node in doc.SelectNodes("FeatureMaps/FeatureMap"))
                {
                    _featureMaps.Add(new FeatureMap()
                    {
                        BaseSetName = node.Attributes["BaseSetName"].Value,
                        TargetSetName = node.Attributes["TargetSetName"].Value,
                        NavigationField = node.Attributes["NavigationField"].Value,
                        Relationship = (SetRelationship)Enum.Parse(typeof(SetRelationship), node.Attributes["Relationship"].Value, true),
                    });
                }

            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                // The resource stream is released whether parsing succeeds or throws.
                if (res != null) res.Dispose();
            }
        }

        private void LoadAliasItemMap()
        {
            var path = _rfHandlerService.GetRepositoryManager().RetrieveFeatureMapResPrefix() + "AliasItemMap.xml";
            var res = _rfHandlerService.GetRepositoryManager().GetResourceStream(path);
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(res);
                // The same rules apply as for the feature maps: the root must be AliasItemMaps,
                // all four attributes are required, and Relationship is matched to
                // AliasMapRelationship ignoring case.
                foreach (XmlNode node in doc.SelectNodes("AliasItemMaps/AliasItemMap"))
                {
                    _aliasItemMap.Add(new AliasItemMap()
                    {
                        AliasItemName = node.Attributes["AliasItemName"].Value,
                        ContainerItemName = node.Attributes["ContainerItemName"].Value,
                        EmbeddedSetName = node.Attributes["EmbeddedSetName"].Value,
                        Relationship = (AliasMapRelationship)Enum.Parse(typeof(AliasMapRelationship), node.Attributes["Relationship"].Value, true),
                    });
                }

            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                if (res != null) res.Dispose();
            }
        }

        private void LoadFeatureClassify()
        {
            var path = _rfHandlerService.GetRepositoryManager().RetrieveFeatureMapResPrefix() + "FeatureClassify.xml";
            // Turning the resource into a FeatureClassify is left to the repository manager.
            this._featureClassify = _rfHandlerService.GetRepositoryManager().GetResourceData<FeatureClassify>(path);
        }

        private void LoadVirtualCPFieldMap()
        {
            var path = _rfHandlerService.GetRepositoryManager().RetrieveFeatureMapResPrefix() + "VirtualCPFieldMap.xml";
            this._virtualCPFieldMap = _rfHandlerService.GetRepositoryManager().GetResourceData<VirtualCPFieldMap>(path);
        }

        private void LoadConverterMap()
        {
            var path = _rfHandlerService.GetRepositoryManager().RetrieveFeatureMapResPrefix() + "ConverterMap.xml";
            this._converterMap = _rfHandlerService.GetRepositoryManager().GetResourceData<ConverterMap>(path);
        }
    }
}
