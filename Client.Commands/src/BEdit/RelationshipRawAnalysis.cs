using System.Linq;
using Pritatro.CommonCPS.Foundation.Infrastructure.Service;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonUtility;

namespace Client.Commands.BEdit
{
    using System.Collections.Generic;
    using System.Text;
    using BL.Core.Interface;
    using Client.Controller;
    using BL.OperationsForTest;

    public class RelationshipRawAnalysis
    {

        List<SetReferData> listData = new List<SetReferData>();

        IDictionary<string, string> dicSetPath = new Dictionary<string, string>();
        IDictionary<string, Shareability> dicSetResult = new Dictionary<string, Shareability>();


        /// <summary>
        /// Step 1: Create all raw data include refer set and referFields
        /// </summary>
        /// <param name="pacType"> pac type</param>
        public void CreateRawData(PACType pacType)
        {
            
            IList<string> lstTopSet = BLOperationsForTest_Factory.SingleInstance.RetreiveSetsList(pacType);

            foreach (string setName in lstTopSet)
            {
                try
                {
                    IRecSet topSet = BLOperationsForTest_Factory.SingleInstance.GetBusinessModelOfConfigurationSet(pacType, setName).Root.GetRecSetOfTopLevel(setName);
                    SetReferData data = new SetReferData();
                    data.setType = setName;
                    topSet.AcceptStructureOnly(new ReferFieldVisitor(data));
                    listData.Add(data);
                    if (data.ReferSetList.Count >= 3)
                    {
                        dicSetResult.Add(setName, Shareability.NoShareBySelf);
                    }
                    else if (data.ReferSetList.Count == 0)
                    {
                        dicSetResult.Add(setName, Shareability.CanShare);
                    }
                    else if (setName == "Zones")
                    {
                        dicSetResult.Add(setName, Shareability.NoShareBySelf);
                    }
                    else
                    {
                        dicSetResult.Add(setName, Shareability.Analysis);
                    }
                }
                catch (System.Exception)
                {
                    // somehow, a lot of top set data is not create correctly.
                }

            }
        }


        /// <summary>
        /// Step 2: Related set refer from other product is not CPS3
        /// </summary>
        public void CreateSetPathForASTRO()
        {
            CreateSetPathPerProductFamily(ProductFamily.ASTRO25);

            CheckIfAllSetPathFound();

        }

        /// <summary>
        /// Step 2: Related set refer from other product is not CPS3
        /// </summary>
        public void CreateSetPathForPCR()
        {
            CreateSetPathPerProductFamily((ProductFamily)4);
            CreateSetPathPerProductFamily((ProductFamily)2);
            CreateSetPathPerProductFamily((ProductFamily)16);
            CreateSetPathPerProductFamily((ProductFamily)32);
            CreateSetPathPerProductFamily((ProductFamily)1024);

            CheckIfAllSetPathFound();

        }

        public void CheckIfAllSetPathFound()
        {
            // check all refered set path find
            foreach (SetReferData data in listData)
            {
                IList<string> setLstToRemove = new List<string>();

                for (int i = 0; i < data.ReferSetList.Count; i++)
                {
                    // those refer set parent is not top set
                    string set = data.ReferSetList[i];

                    if (!dicSetPath.Keys.Contains(set))
                    {
                        setLstToRemove.Add(set);
                        System.Console.WriteLine(set);
                    }
                }

                foreach (string set in setLstToRemove)
                {
                    data.ReferSetList.Remove(set);
                }
            }

        }

        void CreateSetPathPerProductFamily(ProductFamily family)
        {
            IBLDocumentInternal doc = (BLOperationsForTest_Factory.SingleInstance.CreateDefaultConfigurationStructure(family, null) as IBLDocumentInternal);
            // create set path
            foreach (SetReferData data in listData)
            {
                for (int i = 0; i < data.ReferSetList.Count; i++)
                {
                    // those refer set parent is not top set
                    string set = data.ReferSetList[i];

                    if (!dicSetPath.Keys.Contains(set))
                    {
                        if (doc.IsSetInDocument(set))
                        {
                            string setPath = doc.GetSetPathForTest(set);
                            dicSetPath.Add(set, setPath);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Step 3: Analysis all data
        /// </summary>
        public void Analysis()
        {

            // all star set no share, and some is not sets, so it is no share.
            // sz zones is top set no share

            // rule:
            // if set has refer to 3 and above, its are no share
            // has no refer its are share
            // only refer set of 0 and 1, can be shareable as not enough data to analysis
            // somehow I need to analysis by manual

            // if set refer to two or more sets

            // if that set refer to set, and that set is no share, than his are no share
            foreach (SetReferData data in listData)
            {
                if (dicSetResult[data.setType] != Shareability.Analysis)
                {
                    continue;
                }

                // assume all are shareable;
                foreach (string sub in data.ReferSetList)
                {
                    if (dicSetResult.Keys.Contains(sub))
                    {
                        if (dicSetResult[sub] == Shareability.NoShareBySelf)
                        {
                            dicSetResult[data.setType] = Shareability.NoShareByReferSet;
                        }
                    }
                    else if (dicSetPath.Keys.Contains(sub))
                    {
                        // find the top set , is the top set is shareable?
                        string path = dicSetPath[sub];
                        string subTopSetName = path.Substring(0, path.IndexOf("["));
                        if (dicSetResult[subTopSetName] == Shareability.NoShareBySelf)
                        {
                            dicSetResult[data.setType] = Shareability.NoShareByReferSet;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Step 5: Print result
        /// </summary>
        /// <returns>analysis result</returns>
        public string PrintResult()
        {
            StringBuilder sb = new StringBuilder();

            listData.Sort(new SetReferDataComparer(dicSetResult));
            sb.AppendLine(listData.Count.ToString());

            foreach (SetReferData data in listData)
            {
                sb.AppendLine(data.setType + "   " + dicSetResult[data.setType].ToString());

                foreach (string field in data.ReferFieldList)
                {
                    sb.AppendLine("--- " + field);
                }

                foreach (string set in data.ReferSetList)
                {
                    if (dicSetPath.Keys.Contains(set))
                    {
                        sb.AppendLine("---     " + set + "    " + dicSetPath[set]);
                    }
                    else 
                    {
                        sb.AppendLine("---     " + set + "    ");
                    }
                }
            }

            return sb.ToString();
        }

        private class SetReferDataComparer : IComparer<SetReferData>
        {
            IDictionary<string, Shareability> _dicSetResult;
            public SetReferDataComparer(IDictionary<string, Shareability> dicSetResult)
            {
                _dicSetResult = dicSetResult;
            }

            public int Compare(SetReferData x, SetReferData y)
            {
                Shareability result1 = _dicSetResult[x.setType];
                Shareability result2 = _dicSetResult[y.setType];
                return result1.CompareTo(result2);
            }
        }
    }
}
