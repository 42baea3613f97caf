/*
 * Builds a new BL document for one top set from DB data. Init stores the product type, target
 * document, DB data tree and optional MVO entry, and must run before Create. Create builds the
 * BLDef structure for the set under the document root. It then adds dependent, global and, in
 * fleet mode, virtual sets, and applies MVO values to the set's definition record. Only after that
 * does it walk the DB data with CreateBLRecordsVisitor to create records and fill their fields.
 */
using BL.Constructor.Interface;
using BL.Core.Interface;
using BL.RFHooks;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Linq;

namespace BL.Constructor.Service
{
    internal class DocumentCreator : IDisposable
    {
        private IBLDocument _document;
        private DBNode _nodeData;
        private string setName;
        private PACType curPac;
        private MVOEntry _mvo;

        public void Init(PACType pacType, IBLDocument document, DBNode nodeData, MVOEntry mvo)
        {
            curPac = pacType;
            _document = document;
            _nodeData = nodeData;
            _mvo = mvo;
            // The DB data node's name selects both the cached set structure and the recset path
            // used by Create.
            setName = nodeData.Name;
        }

        /// <summary>
        /// Create model
        /// </summary>
        public void Create()
        {
            try
            {
                DBNode setStructure = StructureCache.GetStructureWithChildNode(setName, curPac);

                using (CreateBLDefStructVisitor visitor = new CreateBLDefStructVisitor(curPac))
                {
                    setStructure.Accept(visitor, _document.Root);
                }

                // Looked up by set name after the structure visitor has created the recset under
                // the root.
                IRecSet recSet = (_document.Root as INodePath).GetRecSetByAbsOrRelPath(setName) as IRecSet;

                // append dependent node
                MVOEntry curMVO;
                // Without a supplied MVO entry, an empty one is built whose product family is the
                // document's product line.
                if (_mvo != null)
                {
                    curMVO = _mvo;
                }
                else
                {
                    curMVO = new MVOEntry();
                    curMVO.Productfamily = (recSet as INodeInternal).Document.ProductLine;
                }
                new BLLoaderUtility(curPac).AppendDependSets(setName, _document, curMVO, ActionTypes.Create);
                //Add GlobalConfiguration and Common
                new GlobalSetUtility(curPac).AppendGlobalSetDefStructure(_document);
                // Fleet documents also get the two virtual radio set structures.
                if (_document.DocMode == DocMode.Fleet)
                {
                    var loaderUtility = new BLLoaderUtility(curPac);
                    loaderUtility.AppendVirtualSetStructure(_document, "VirtualRadioModel");
                    loaderUtility.AppendVirtualSetStructure(_document, "VirtualRadioOptions");
                }

                //update values for BLDef structure with initial MVO files and phoenix dbdef file.
                MVOHandlerFactory.Instance(curPac).ApplyDefStructureMVO((recSet as IRecSetInternal).DefRecord, curMVO, ActionTypes.Create);
                //Start creating records from nodeData and populate to BlDefnodes
                using (CreateBLRecordsVisitor visitor = new CreateBLRecordsVisitor())
                {
                    // Runs last, so records are created against a structure that already has its
                    // dependent and global sets and MVO-applied definitions.
                    _nodeData.Accept(visitor, _document.Root);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Dispose()
        {
        }
    }
}
