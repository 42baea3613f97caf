using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using BL.Constructor.Attribute;
using BL.Constructor.Interface;
using BL.Constructor.ModelTiering;
using BL.Core.ConstraintsBuilder;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    /// <summary>
    /// Define a generic utility class for BL model loader / built-in data configuration.
    /// </summary>
    public class BLLoaderUtility
    {
        /// <summary>
        /// Current PAC.
        /// </summary>
        private PACType curPac;

        /// <summary>
        /// MVO handler.
        /// </summary>
        private IMVOHanlder mvoHandler;

        /// <summary>
        /// Initializes a new instance of the BLLoaderUtility class.
        /// </summary>
        /// <param name="pacType">Pac type.</param>
        public BLLoaderUtility(PACType pacType)
        {
            this.curPac = pacType;
            this.mvoHandler = MVOHandlerFactory.Instance(this.curPac);
        }

        /// <summary>
        /// Check whether the document contains the feature set.
        /// </summary>
        /// <param name="doc">Document.</param>
        /// <param name="feature">Feature set name.</param>
        /// <param name="featureFullPath">Path of the recset to search in; empty searches from the root.</param>
        /// <param name="isRecursion">Whether to search recursively.</param>
        /// <returns>True if the feature set exists.</returns>
        public bool IsContain(IBLDocument doc, string feature, string featureFullPath, bool isRecursion)
        {
            if (doc == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(featureFullPath))
            {
                using (FindSameSetVisitor findSameSetVisitor = new FindSameSetVisitor(feature, isRecursion))
                {
                    doc.Root.Accept(findSameSetVisitor);
                    return findSameSetVisitor.Exist;
                }
            }
            else
            {
                IRecSet node = doc.Root.GetRecSetByAbsOrRelPath(featureFullPath);

                if (node == null)
                {
                    return false;
                }

                using (FindSameSetVisitor findSameSetVisitor = new FindSameSetVisitor(feature, isRecursion))
                {
                    node.Accept(findSameSetVisitor);
                    return findSameSetVisitor.Exist;
                }
            }
        }

        /// <summary>
        /// Append one recset's depend sets for document.
        /// </summary>
        /// <param name="setName">Set name.</param>
        /// <param name="doc">Document.</param>
        /// <param name="mvo">Mvo.</param>
        /// <param name="actionType">ActionType.</param>
        public void AppendDependSets(string setName, IBLDocument doc, MVOEntry mvo, ActionTypes actionType)
        {
            if (doc.DocMode != DocMode.Edit)
            {
                return;
            }

            IRecSet recSet = doc.Root.GetRecSetOfTopLevel(setName);

            if (recSet == null)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Recset {0} not found.", setName));
            }

            List<IRecSet> childRecSets = null;
            using (FindChildRecsetVisitor findChildRecsetVisitor = new FindChildRecsetVisitor())
            {
                recSet.AcceptStructureOnly(findChildRecsetVisitor);
                childRecSets = findChildRecsetVisitor.ChildRecsets;
            }

            foreach (IRecSet item in childRecSets)
            {
                this.AppendDependSetsHelper(item.Name, doc, mvo, actionType);
            }
        }

        /// <summary>
        /// Append one recset's depend sets for document.
        /// </summary>
        /// <param name="setName">Set name.</param>
        /// <param name="doc">Document.</param>
        /// <param name="mvo">MVO.</param>
        /// <param name="actionType">Action Type.</param>
        private void AppendDependSetsHelper(string setName, IBLDocument doc, MVOEntry mvo, ActionTypes actionType)
        {
            if (BLAttrService.Instance(this.curPac).GetDependSetMap().ContainsKey(setName))
            {
                foreach (string name in BLAttrService.Instance(this.curPac).GetDependSetMap()[setName])
                {
                    DBNode childSetDbNode = StructureCache.GetStructureWithChildNode(name, this.curPac);
                    if (childSetDbNode.Type == RelationShipType.Containment.ToString() || childSetDbNode.Type == RelationShipType.Aggregation.ToString())
                    {
                        // support top recset
                    }
                    else
                    {
                        throw new NotSupportedException("Only support add the TOP depends set.");
                    }

                    using (CreateBLDefStructVisitor createBLDefStructVisitor = new CreateBLDefStructVisitor(this.curPac))
                    {
                        childSetDbNode.Accept(createBLDefStructVisitor, doc.Root);
                    }

                    if (doc.DocMode == DocMode.Edit)
                    {
                        IRecSetInternal childSet = doc.Root.GetRecSetOfTopLevel(name) as IRecSetInternal;
                        this.mvoHandler.ApplyDefStructureMVO(childSet.DefRecord, mvo, actionType);
                    }

                    this.AppendDependSetsHelper(name, doc, mvo, actionType);
                }
            }
        }

        /// <summary>
        /// Create document.
        /// </summary>
        /// <param name="dbNode">Display structure root node.</param>
        /// <param name="mode">Document mode.</param>
        /// <param name="productFamily">Product family.</param>
        /// <param name="mvo">MVO.</param>
        /// <returns>A Document data.</returns>
        public IBLDocument CreateDocument(DBNode dbNode, DocMode mode, ProductFamily productFamily, MVOEntry mvo)
        {
            Stopwatch createDocumentWatch = new Stopwatch();
            createDocumentWatch.Start();
            IBLDocument document = DocumentFactorySingleTon.Factory.CreateBLDocument(mode, productFamily);

            DocumentFactorySingleTon.Factory.BeginConstructDocument(document);

            DocumentCreator creator = new DocumentCreator();

            using (creator)
            {
                creator.Init(this.curPac, document, dbNode, mvo);
                creator.Create();
            }

            document.DocumentName = dbNode.Name;
            createDocumentWatch.Stop();

            return document;
        }

        /// <summary>
        /// Create full document.
        /// </summary>
        /// <param name="dbNode">Display structure root node.</param>
        /// <param name="mvo">MVO.</param>
        /// <returns>A Document data.</returns>
        public IBLDocument CreateFullDocument(DBNode dbNode, MVOEntry mvo)
        {
            Stopwatch createDocumentWatch = new Stopwatch();
            createDocumentWatch.Start();
            IBLDocument document = DocumentFactorySingleTon.Factory.CreateBLDocument(DocMode.Full, mvo.Productfamily);

            DocumentFactorySingleTon.Factory.BeginConstructDocument(document);

            FullDocumentCreator creator = new FullDocumentCreator();

            using (creator)
            {
                creator.Init(this.curPac, document, dbNode, mvo);
                creator.Create();
            }

            document.DocumentName = dbNode.Name;
            createDocumentWatch.Stop();

            return document;
        }

        /// <summary>
        /// Create default Configurations.
        /// </summary>
        /// <param name="productFamily">Product family.</param>
        /// <param name="mvoEntry">The mvo.</param>
        /// <param name="isForCompile">The indicator for generating configuration for compile.</param>
        /// <returns>Configuration Data.</returns>
        public IBLDocument CreateConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry, bool isForCompile)
        {
            DBNode configDbNode = StructureCache.GetStructureWithChildNode("Configs", this.curPac);

            IBLDocument document = DocumentFactorySingleTon.Factory.CreateBLDocument(DocMode.Full, productFamily);

            DocumentFactorySingleTon.Factory.BeginConstructDocument(document);

            // Create structure of the Configs node.
            using (CreateBLDefStructVisitor createBLDefStructVisitor = new CreateBLDefStructVisitor(this.curPac))
            {
                configDbNode.Accept(createBLDefStructVisitor, document.Root);
            }

            ActionTypes actionType = isForCompile ? ActionTypes.CreateForCompile : ActionTypes.Default;
            MVOEntry mvo = mvoEntry ?? new MVOEntry { Productfamily = productFamily };

            new GlobalSetUtility(this.curPac).AppendGlobalSetDefStructure(document);
            this.AppendVirtualSetStructure(document, "VirtualRadioModel");
            this.AppendVirtualSetStructure(document, "VirtualRadioOptions");

            //// Create Record for Configs set.
            mvoHandler.ApplyDefStructureMVO(((IRecSetInternal)document.ConfigurationSet).DefRecord, mvo, actionType);
            document.CodeplugVersion = mvo.Version == null || mvo.Version.version == null ? string.Empty : mvo.Version.ToString();

            // Append configuration child node.
            document.ConfigurationSet
                .AppendRecordWoChildSet()
                .CreateRel = CreateRelationship.Aggregation;

            if (mvoEntry != null)
            {
                // Set original version.
                document.SetOriginalVersion(this.curPac);
                mvoHandler.SetPossibleFPSDefaultValue(document, mvoEntry);
            }

            return document;
        }

        /// <summary>
        /// First Configurations created will be max configuration.
        /// </summary>
        /// <param name="productFamily">Product family.</param>
        /// <param name="mvoEntry">The mvo.</param>
        /// <param name="isAddToMax">choose to isAddToMax or not when create configuration</param>
        /// <returns>Configuration Data.</returns>
        public IBLDocument CreateConfiguration(ProductFamily productFamily, MVOEntry mvoEntry, bool isAddToMax)
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();

            IBLDocument document = this.CreateConfigurationStructure(productFamily, mvoEntry, false);

            MVOEntry mvo = mvoEntry ?? new MVOEntry { Productfamily = productFamily };

            if (isAddToMax)
            {
                using (CreateMaxConfigurationVisitor createMaxConfigurationVisitor = new CreateMaxConfigurationVisitor())
                {
                    document.Root.Accept(createMaxConfigurationVisitor);
                }
                timer.Stop();
            }
            else
            {
                timer.Stop();
                this.mvoHandler.ApplyMVO(document, mvo, ActionTypes.Default);
            }

            new GlobalSetUtility(this.curPac).CreateGlobalSetDefaultRecord(document, mvo);

            using (ApplyRefFieldValueVisitor applyRefFieldValueVisitor = new ApplyRefFieldValueVisitor())
            {
                document.Root.Accept(applyRefFieldValueVisitor);
            }

            return document;
        }

        /// <summary>
        /// Sort sets.
        /// </summary>
        /// <param name="config">DBNode of config.</param>
        public void SortSet(DBNode config)
        {
            config.ChildNodesList[0].ChildNodesList.Sort(delegate(DBNode X, DBNode Y)
            {
                return string.Compare(X.Name, Y.Name, StringComparison.Ordinal);
            });
        }

        /// <summary>
        /// Update document with defined display-xml node.
        /// </summary>
        /// <param name="doc">Document.</param>
        /// <param name="node">Node.</param>
        /// <param name="featureNodePath">feature node path.</param>
        /// <returns>Updated document.</returns>
        public IBLDocument UpdateDocument(IBLDocument doc, DBNode node, string featureNodePath)
        {
            DocumentFactorySingleTon.Factory.BeginConstructDocument(doc);
            using (DocumentUpdater updater = new DocumentUpdater())
            {
                updater.Init(doc, node, featureNodePath);
                updater.Update();
            }

            return doc;
        }

        /// <summary>
        /// Append virtual set structure to the document.
        /// </summary>
        /// <param name="doc">Created doc.</param>
        /// <param name="virtualSetName">Virtual set name.</param>
        public void AppendVirtualSetStructure(IBLDocument doc, string virtualSetName)
        {
            IRecSet virtualSet = doc.Root.GetRecSetOfTopLevel(virtualSetName);
            if (virtualSet != null && virtualSet.TotalNum > 0)
            {
                // already have record
                return;
            }

            DBNode virtualSetDbNode = StructureCache.GetStructureWithChildNode(virtualSetName, this.curPac);
            if ((virtualSetDbNode.ProductFamily & (int)doc.ProductLine) == 0)
            {
                return;
            }

            IRecSet configsSet = doc.ConfigurationSet;
            using (CreateBLDefStructVisitor createBLDefStructVisitor = new CreateBLDefStructVisitor(this.curPac))
            {
                virtualSetDbNode.Accept(createBLDefStructVisitor, ((IRecSetInternal)configsSet).DefRecord);
            }
        }

        /// <summary>
        /// Append virtual set structure with mvo.
        /// </summary>
        /// <param name="doc">Created doc.</param>
        /// <param name="virtualSetName">Virtual set name.</param>
        /// <param name="mvoEntry">The mvo.</param>
        public void AppendVirtualSetStructureWithMVO(IBLDocument doc, string virtualSetName, MVOEntry mvoEntry)
        {
            this.AppendVirtualSetStructure(doc, virtualSetName);

            ISet virtualSetParentDef = ((IRecSetInternal)doc.ConfigurationSet).DefRecord;
            IRecSetInternal virtualSet = virtualSetParentDef.GetRecSetByAbsOrRelPath(virtualSetName) as IRecSetInternal;

            if (virtualSet == null)
            {
                return;
            }

            this.mvoHandler.ApplyDefStructureMVO(virtualSet.DefRecord, mvoEntry, ActionTypes.Default);
        }
    }
}
