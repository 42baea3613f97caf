/*
 * Builds a complete document for one PAC. Init must run first to store the PAC, document, source
 * node and MVO. Create builds definition structure for the named set and for Radios, then appends
 * global-set and virtual-set definitions. It applies the MVO to the definition records and only
 * after that creates real records from the node data, finishing with the virtual option/model
 * record and a radio record.
 */
using System;
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Constructor.ModelTiering;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Constructor.Service
{
    class FullDocumentCreator : IDisposable
    {
        IBLDocument _document;
        DBNode _nodeData;
        string setName;
        PACType curPac;
        MVOEntry _mvo;

        public void Init(PACType pacType, IBLDocument document, DBNode nodeData, MVOEntry mvo)
        {
            curPac = pacType;
            _document = document;
            _nodeData = nodeData;
            _mvo = mvo;
            setName = nodeData.Name;
        }

        public void Create()
        {
            // Any document mode other than FullDocument, or a null MVO, throws ArgumentException
            // before the document is changed.
            if (_document.DocMode != DocMode.FullDocument || _mvo == null)
            {
                throw new ArgumentException();
            }
            try
            {
                // The definition tree comes from the structure cache by set name, while _nodeData
                // supplies only the record content in the later step.
                DBNode nodeData = StructureCache.GetStructureWithChildNode(setName, curPac);
                DBNode radiosData = StructureCache.GetStructureWithChildNode("Radios", curPac);

                // One visitor instance builds the definitions for both trees under the document
                // root.
                using (CreateBLDefStructVisitor visitor = new CreateBLDefStructVisitor(curPac))
                {
                    nodeData.Accept(visitor, _document.Root);
                    radiosData.Accept(visitor, _document.Root);
                }

                BLLoaderUtility util = new BLLoaderUtility(curPac);
                GlobalSetUtility globalSetUtility = new GlobalSetUtility(curPac);
                globalSetUtility.AppendGlobalSetDefStructure(_document);

                util.AppendVirtualSetStructure(_document, "VirtualRadioModel");
                util.AppendVirtualSetStructure(_document, "VirtualRadioOptions");

                // The configuration definition record is always included; the radio definition
                // record is added only when the document has a radio set.
                var defRecords = new List<IRecord>() { (_document.ConfigurationSet as IRecSetInternal).DefRecord };
                if (_document.RadioSet != null)
                {
                    defRecords.Add((_document.RadioSet as IRecSetInternal).DefRecord);
                }
                MVOHandlerFactory.Instance(curPac).ApplyDefStructureMVO(defRecords, _mvo, ActionTypes.Create);
                
                // Records are created only after the MVO has been applied to the definition
                // records, so this step comes after that call.
                using (CreateBLRecordsVisitor visitor = new CreateBLRecordsVisitor())
                {
                    _nodeData.Accept(visitor, _document.Root);
                }
                // One record is added to the virtual option/model sets from the MVO; the radio set
                // gets a record with child sets only if it exists.
                VirtualSetUtility.AddOneRecordForVirtualOptionModel(_document, _mvo);
                if (_document.RadioSet != null)
                {
                    _document.RadioSet.AppendRecordWiChildSet();
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public void Dispose()
        {
        }
    }
}
