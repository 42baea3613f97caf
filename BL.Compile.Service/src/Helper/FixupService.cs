/*
 * Collects fixup messages and named flags, and forwards model-number and MVO lookups to the
 * handler chosen for a product family. Messages sent without an explicit error code get one
 * derived from OperationLogicType, so set that property before calling SendMessage. NoError
 * reports whether any collected message is at Error level. Flags form a plain name-to-value store
 * shared by every caller of one instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;

namespace BL.Compile.Service.Helper
{
    class FixupService : IFixupService
    {
        internal OperationLogicType OperationLogicType { get; set; }

        #region IMessageSender Members
        public void SendMessage(INode node, MessageLevel level, params string[] parameters)
        {
            
            // The code is fixed when the message is sent, so a later change to OperationLogicType
            // does not alter stored messages.
            messages.Add(new CPSMessage(node, level, this.GetCPSErrorCodes(), parameters));
        }
        public void SendMessage(INode node, MessageLevel level, CPSErrorCodes errorCode, params string[] parameters)
        {
            CPSMessage msg = new CPSMessage(node, level, errorCode, parameters);
            this.messages.Add(msg);
        }
        public List<CPSMessage> Messages
        {
            get { return this.messages; }
        }
        public bool NoError
        {
            // True for an empty list; a single Error-level message makes it false.
            get { return this.Messages.TrueForAll(s => s.MessageLevel != MessageLevel.Error); }
        }
        #endregion
        private CPSErrorCodes GetCPSErrorCodes()
        {
            // Groups operation types by the error code they report: for example, SyncBin2Bin
            // reports Xml2BinFixupErrorCode, Bin2Bin reports Bin2BinFixupErrorCode, and types not
            // listed get Unknown.
            switch (this.OperationLogicType)
            {
                case OperationLogicType.InitXmlFromBin:
                    return CPSErrorCodes.ParseBinaryOperationErrorCode;
                case OperationLogicType.SyncXmlFromBinToBin: 
                case OperationLogicType.InitBin2BinMaterial:
                case OperationLogicType.Bin2Bin:
                    return CPSErrorCodes.Bin2BinFixupErrorCode;
                case OperationLogicType.SyncXml2bin:
                case OperationLogicType.SyncXml2BinNoState:
                case OperationLogicType.SyncBin2Bin:
                    return CPSErrorCodes.Xml2BinFixupErrorCode;
                default:
                    return CPSErrorCodes.Unknown;
            }
        }

        private List<CPSMessage> messages = new List<CPSMessage>();

        public bool CheckModelNumberInModelGroup(ProductFamily productFamily, string mvoID, string mdGRP)
        {
            return MVOHandlerFactory.Instance(productFamily.Convert()).CheckModelNumberInModelGroup(productFamily, mvoID, mdGRP);
        }

        public MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc)
        {
            return MVOHandlerFactory.Instance(doc.ProductLine.Convert()).GetMVOEntryFromBLDocument(doc);
        }

        private Dictionary<string, object> FlagsDict = new Dictionary<string, object>();
        public object GetFixupFlagByKey(string name)
        {
            // Returns null for an unknown name, so a stored null value and a missing flag look the
            // same to the caller.
            if (FlagsDict.ContainsKey(name))
            {
                return FlagsDict[name];
            }
            return null;
        }
        public void AddFixupFlag(string name, object value)
        {
            // Dictionary.Add throws on a duplicate name, so each flag can be added only once per
            // instance.
            FlagsDict.Add(name, value);
        }
        public void Log(string msg)
        {
            Loger.Debug(msg);
        }
    }
}
