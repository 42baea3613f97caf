using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Constructor.Interface.DataContract;
using BL.Core.Interface;
using BL.Constructor.Attribute;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BL.Compile.Metadata.Service;

namespace BL.Compile.Service
{
    [BLRecsetResolver(ProductFamily.CommonHash, "")]
    public static class DefaultCPRecordResolver
    {
        /// <summary>
        /// Resolver for other set. If there are more or less than one mapped values,
        /// it will resolve it to multiple-recsets. If there isn't, then resolve to the
        /// recsets it corresponds to the codeplug.
        /// </summary>
        /// <param name="cpRec"></param>
        /// <returns></returns>
        public static List<BLRecordDescriptor> FindMappedBLRecsetForCPRecord_Default(
                                                   ICPRecord cpRec, IBLDocument blDoc, Dictionary<string, List<IRecSet>> field2RSMap)
        {
            List<MapRecset> mRecsetList = new List<MapRecset>();

            // The recsets of fields in the cpRecord. They may be repeatable fields or not.
            foreach (ICPField cpField in cpRec.CPFields)
            {
                List<IRecSet> rSets = CallbackHelper.FindRecsetByFieldName4CPRecord(cpField.FieldName, field2RSMap);

                CallbackHelper.AddRecSetList(mRecsetList, rSets, true);
            }
            
            // At last, set the right index to every recset in the map recset list. This is mainly for parallel set and 
            // for the sets under parallel sets.
            List<BLRecordDescriptor> blRD = new List<BLRecordDescriptor>();
            mRecsetList.ForEach(s =>
            {
                CallbackHelper.AddBLRecDescriptor(blRD, s.recset, cpRec.Index);
            });

            return blRD;
        }


        public static List<BLRecordDescriptor> FindMappedBLRecset_ClassifyByChoiceMap(ICPRecord cpRec, IBLDocument blDoc)
        {
            List<BLRecordDescriptor> blRD = new List<BLRecordDescriptor>();
            bool isMatched = false;
           
            string cpBlockName = CompileUtility.RemoveLastIndex(cpRec.Name);

            foreach (var featInfo in Metadata.Service.CompileMetadataServiceSingleton.Instance.GetCompileSettingService(blDoc.ProductLine).GetFeatureIdentifierList())
            {

                if (isMatched)
                {
                    break;
                }

                if (featInfo.BlockName != cpBlockName)
                {
                    continue;
                }

                foreach (var fs in featInfo.FeatureSetMapList)
                {
                    if(MatchIdentifier(cpRec,featInfo.Name,fs))
                    {
                        IRecSet rs = ((INodePath)blDoc.Root).GetRecSetOfTopLevel(fs.SetName);

                        int index = GetIndexForFeatureSet(cpRec,featInfo.Name,fs,new CheckMatchIdentifier(MatchIdentifier));

                        blRD.Add(new BLRecordDescriptor()
                        {
                            Recset = rs,
                            Index = index,
                        });

                        isMatched = true;
                        break;
                    }
                }

            }
            return blRD;
        }

        private static bool MatchIdentifier(ICPRecord cpRec,string idName,Metadata.FeatureSetMap fsm)
        {

           return Convert.ToInt64((cpRec as ICPRepeatableItem<ICPField>)[idName].CPValue, CultureInfo.InvariantCulture)
                                    == Convert.ToInt64(fsm.Value, CultureInfo.InvariantCulture);
        }

        private static int GetIndexForFeatureSet(ICPRecord cpRec, string idName, Metadata.FeatureSetMap fsm,CheckMatchIdentifier checker)
        {
            int index = 0;


            foreach (var item in cpRec.Parent as ICPBlockType)
            {

                if (checker(item, idName, fsm)){ index++; }

                if (item == cpRec){ return index - 1; }
            }


            return 0;
        }
    }
}
