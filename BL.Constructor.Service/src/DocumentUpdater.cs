/*
 * Rebuilds records for one feature node inside an existing document. Init must run first to store
 * the document, the source node and the target path. Update then resolves that path against the
 * document root and lets a record-creating visitor walk the node data into the record set it
 * finds.
 */
using System;
using BL.Constructor.Interface;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    class DocumentUpdater: IDisposable
    {
        IBLDocument _document;
        DBNode _nodeData;
        string _setName;
        //set x{y{.. update node y its absolute or related path.
        string _featureNodePath;

        public void Init(IBLDocument document,DBNode nodeData,string featureNodePath)
        {
            _document = document;
            _nodeData = nodeData;
            _setName = nodeData.Name;
            _featureNodePath = featureNodePath;
        }
        public void Update()
        {
            try
            {
                // The path may be absolute or relative to the root, as in set x{y{..} where y is
                // the node to update.
                IRecSet recSet = _document.Root.GetRecSetByAbsOrRelPath(_featureNodePath);
                using (CreateBLRecordsVisitor visitor = new CreateBLRecordsVisitor())
                {
                    _nodeData.Accept(visitor, recSet);
                }
            }
            catch (System.Exception)
            {
                // The exception is rethrown unchanged, so the caller sees the original stack
                // trace.
                throw;
            }
        }

        public void Dispose()
        {
        }
    }
}
