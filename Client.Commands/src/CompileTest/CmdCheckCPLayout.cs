/*
 * Checks a CP layout for consistency, either from the test menu or, with isAutoTest, for a caller
 * that supplies family, version and model. DoAction fills productFamily, version and MVOID from
 * the selection window unless automated. It then loads either the full layout (empty MVOID) or one
 * model's layout and walks every partition and block. For each block it checks each parameter's
 * block counts and ExistInModels spelling, and that the field bits fit the byte sizes the
 * parameters give.
 */
using System;
using BL.Compile.Data;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Windows;
using BL.Compile.Service;
using System.Text.RegularExpressions;
using BL.Compile.Interface;
using BL.Compile.Metadata.Service;
using Client.Controller;
using System.Windows.Forms;
namespace Client.Commands.CompileTest
{
    public partial class CmdCheckCPLayout : IMenuCommand
    {
        private ProductFamily productFamily;
        private string version = string.Empty;
        /// <summary>
        /// An empty value selects the full layout of the family and version and turns off the
        /// per-model ExistInModels check.
        /// </summary>
        string MVOID = string.Empty;
        /// <summary>
        /// When true, DoAction skips the selection window and the success message box, so the
        /// constructor's values are the only input.
        /// </summary>
        private bool isAutoTest = false;
        /// <summary>
        /// Loads the full layout and checks ExistInModels against a model; DoAction and
        /// CheckBlockParameter share this instance.
        /// </summary>
        CPLayoutManager myCPLayoutManager = new CPLayoutManager();
        public CmdCheckCPLayout()
        {
                
        }
        public CmdCheckCPLayout(ProductFamily productFamily, string version, string MVOID,bool isAutoTest)
        {
            this.version = version;
            this.productFamily = productFamily;
            this.MVOID = MVOID;
            this.isAutoTest = isAutoTest;
        }
        #region IMenuCommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            bool isFullCPLayout = false;
            if (!isAutoTest)
            {
                try
                {
                    MVOSelectionWindow w = new MVOSelectionWindow();
                    w.isDefault = false;
                    w.ShowDialog();
                    if (w.Result == System.Windows.Forms.DialogResult.Cancel)
                        return;
                    productFamily = w.ViewModel.curProductFamily;
                    version = w.ViewModel.SelectedMVO.Version.ToString();
                    MVOID = w.ViewModel.SelectedMVO.ModelNumber;
                }
                catch
                {
                    throw;
                }
                
            }
            // This runs after the window, so it covers both interactive and automated values
            // before anything is loaded.
            if (productFamily == ProductFamily.None || string.IsNullOrEmpty(this.version))
            {
                throw new Exception("productFamily == ProductFamily.None ||string.IsNullOrEmpty(this.version)");
            }

            CPLayout cpLayout = null;
            // MVOID decides both where the layout comes from and isFullCPLayout, which
            // CheckBlockParameter uses to skip the model check.
            if (MVOID != string.Empty)
            {
                isFullCPLayout = false;
                cpLayout = CompileMetadataServiceSingleton.Instance.CPLayout.GetCPLayout(productFamily, version, MVOID);
            }
            else
            {
                isFullCPLayout = true;
                cpLayout = myCPLayoutManager.LoadCPLayout(productFamily, version);
            }

            // Loading errors above escape unwrapped; only check failures get the "not correct"
            // wrapper, with the cause as inner exception.
            try
            {
                CheckCpLayout(cpLayout, isFullCPLayout);
                if (!isAutoTest)
                {
                    System.Windows.MessageBox.Show("CpLayout is correct! \n" + "productFamily = " + productFamily + " , version = " + version + "  , MVOID = " + MVOID + " .");
                }
            }
            catch (Exception e)
            {
                throw new Exception("CpLayout is not correct", e);
            }

        }

        private void CheckCpLayout(CPLayout cpLayout,bool isFullCPLayout)
        {
            foreach (CPLPartition cpPartition in cpLayout.PartitionList)
            {
                foreach (CPLBlock cpBlock in cpPartition.CPLBlockList)
                {
                    // Sizes are in bytes and field list sizes are bit counts, hence the
                    // multiplications by 8 below. With several parameters, the last plain one sets
                    // blockSize and the last list one sets the header and entry sizes.
                    int blockSize = 0;
                    int headerDataAreaSize = 0;
                    int listEntrySize = 0;
                    foreach (CPLBlockParameter cpBlockParameter in cpBlock.CPBlkParamList)
                    {
                        if (cpBlockParameter is CPLListBlock)
                        {
                            headerDataAreaSize= (cpBlockParameter as CPLListBlock).headerDataAreaSize;
                            listEntrySize=(cpBlockParameter as CPLListBlock).listEntrySize;
                        }
                        else {
                            blockSize = cpBlockParameter.BlockSize; 
                        }
                        CheckBlockParameter(cpBlockParameter,isFullCPLayout);
                    }
                    // A block whose two sizes are both zero has its main field list left
                    // unchecked.
                    if(blockSize >0 || listEntrySize >0)
                    {
                        int fieldListSize = CheckFieldList(cpBlock.CPLFieldList);
                        // This fails only when the fields exceed both sizes. With blockSize 2 (16
                        // bits) and listEntrySize 4 (32 bits), fields ending at bit 24 pass; with
                        // listEntrySize 0 the same fields fail.
                        if (fieldListSize > blockSize * 8 && fieldListSize > listEntrySize * 8)
                        {
                            throw new Exception(" FieldListSize is not correct.  Name = " + cpBlock.Name);
                        }
                    }

                    if (headerDataAreaSize > 0)
                    {
                        int headerfieldListSize = CheckFieldList(cpBlock.CPLHeaderFieldList);
                        if (headerfieldListSize > headerDataAreaSize * 8)
                        {
                            throw new Exception(" headerDataAreaSize is not correct.  Name = " + cpBlock.Name);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Throws unless MinBlockNum is at most MaxBlockNum and each comma-separated ExistInModels
        /// entry is a lowercase part followed by one or more underscore-separated uppercase parts.
        /// "All" alone passes and skips the model check. "All" next to other entries is checked
        /// like a model and fails. Examples: "ab1_X23" passes, "AB_X23" fails on its first part,
        /// and "ab1" fails for having one part.
        /// </summary>
        public void CheckBlockParameter(CPLBlockParameter Parameter, bool isFullCPLayout)
        {
            try
            {
                if (Parameter.MaxBlockNum < Parameter.MinBlockNum)
                {
                    throw new Exception(Parameter + " Parameter.MaxBlockNum < Parameter.MinBlockNum ");
                }

                string[] ExistInModels = CompileUtility.TrimSpaceForStringArray(Parameter.ExistInModels.Split(','));
                if (ExistInModels.Length == 1 && ExistInModels[0] == "All")
                {
                    return;
                }

                Regex SubfamilyLetterRegex = new Regex("^[a-z0-9]+$");
                Regex NUM = new Regex("^[A-Z0-9]+$");
                foreach (string existInModel in ExistInModels)
                {
                    string[] arrStr = CompileUtility.TrimSpaceForStringArray(existInModel.Split('_'));
                    bool isPass = true;
                    if (arrStr.Length <= 1)
                    {
                        isPass = false;
                    }
                    else
                    {
                        // 1st
                        if (!SubfamilyLetterRegex.IsMatch(arrStr[0]))
                        {
                            isPass = false;
                        }

                        // 2nd...n
                        for (int i = 1; i < arrStr.Length; i++)
                        {
                            if (!NUM.IsMatch(arrStr[i]))
                            {
                                isPass = false;
                            }

                            // Stops at the first bad part; the throw below names the whole entry.
                            if (!isPass)
                            {
                                break;
                            }
                        }
                    }

                    if (!isPass)
                    {
                        throw new System.Exception(existInModel + "is  not conform to the spelling rules");
                    }                   
                }

                // Only a single model's layout is compared with that model through the manager.
                if (!isFullCPLayout)
                {
                    myCPLayoutManager.CheckExistInModels(productFamily, Parameter.ExistInModels, MVOID);                    
                }
            }
            catch (Exception e)
            {
                // Every failure in this method, including the manager's, is rethrown with the
                // parameter's IshType and the cause as inner exception.
                throw new Exception("CPLBlockParameter is not correct +CPLBlockParameter.type= " +Parameter.IshType, e);
            }
        }
        #endregion
    }
}
