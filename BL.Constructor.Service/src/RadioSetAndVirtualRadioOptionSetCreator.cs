/*
 * Adds the Radios set and the virtual radio model and options sets to a full document. Init must
 * run first to store the PAC, document and MVO. Create builds definitions for Radios and for a
 * synthetic Configs tree holding both virtual sets, then appends a configuration record without
 * child sets. It applies the MVO to the configuration and radio definition records, and finally
 * adds the virtual option/model record and one radio record with child sets.
 */
using System;
using System.Collections.Generic;
using BL.Constructor.Interface;
using BL.Constructor.ModelTiering;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Record = Pritatro.CommonCPS.Server.EntityModel.Record;

namespace BL.Constructor.Service
{
    /// <summary>
    /// This class is used to create empty "Radios" and "VirtualRadioOptions" sets, which are needed for "Radio Concept" flow.
    /// It also create the default record for the empty "Radios" and "VirtualRadioOptions" sets.
    /// </summary>
    class RadioSetAndVirtualRadioOptionSetCreator : IDisposable
    {
        PACType curPac;
        IBLDocument _document;
        MVOEntry _mvo;
        /// <summary>
        /// Initial document exist and mvo exist.
        /// </summary>
        public void Init(PACType pacType, IBLDocument document, MVOEntry mvo)
        {
            curPac = pacType;
            _document = document;
            _mvo = mvo;
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        public void Create()
        {
            // A document not in FullDocument mode, or a null MVO, throws ArgumentException before
            // anything is built.
            if (_document.DocMode != DocMode.FullDocument || _mvo == null)
            {
                throw new ArgumentException();
            }
            try
            {
                DBNode nodeData = StructureCache.GetStructureWithChildNode("Radios", curPac);
                DBNode virtualModelOptionData = GetVirtualModelOptionSetStructure();
                using (CreateBLDefStructVisitor visitor = new CreateBLDefStructVisitor(curPac))
                {
                    nodeData.Accept(visitor, _document.Root);
                    virtualModelOptionData.Accept(visitor, _document.Root);
                }
                // This configuration record is appended before the MVO is applied to the
                // definitions, whereas FullDocumentCreator creates its records after that step.
                _document.ConfigurationSet.AppendRecordWoChildSet();

                // RadioSet is used without a null check, so this relies on the Radios definition
                // built above having produced the radio set.
                var defRecords = new List<IRecord>() { (_document.ConfigurationSet as IRecSetInternal).DefRecord, (_document.RadioSet as IRecSetInternal).DefRecord };
                MVOHandlerFactory.Instance(curPac).ApplyDefStructureMVO(defRecords, _mvo, ActionTypes.Create);
                
                VirtualSetUtility.AddOneRecordForVirtualOptionModel(_document, _mvo);
                _document.RadioSet.AppendRecordWiChildSet();
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds a Configs node holding one record, which in turn holds two RefSets named
        /// VirtualRadioModel and VirtualRadioOptions. Each RefSet is filled with the cached
        /// children of the structure of the same name, so the visitor places both virtual sets
        /// under one record.
        /// </summary>
        DBNode GetVirtualModelOptionSetStructure()
        {
            DBNode itemNode = new DBNode("Configs");
            Record record = new Record();
            itemNode.ChildNodesList.Add(record);
            RefSet virtualRadioModelRefSet = new RefSet();
            virtualRadioModelRefSet.Name = "VirtualRadioModel";
            virtualRadioModelRefSet.ChildNodesList = new List<DBNode>();
            // The cached child nodes are copied into a new list instead of assigning the cached
            // list, so adding to this wrapper leaves the cache's list unchanged; the node objects
            // themselves are shared.
            virtualRadioModelRefSet.ChildNodesList.AddRange(StructureCache.GetStructureWithChildNode("VirtualRadioModel", curPac).ChildNodesList);
            record.AddChild(virtualRadioModelRefSet);
            RefSet virtualRadOptionRefSet = new RefSet();
            virtualRadOptionRefSet.Name = "VirtualRadioOptions";
            virtualRadOptionRefSet.ChildNodesList = new List<DBNode>();
            virtualRadOptionRefSet.ChildNodesList.AddRange(StructureCache.GetStructureWithChildNode("VirtualRadioOptions", curPac).ChildNodesList);
            record.AddChild(virtualRadOptionRefSet);

            StructureCache.AppendCommonProperty(itemNode);

            return itemNode;
        }
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
