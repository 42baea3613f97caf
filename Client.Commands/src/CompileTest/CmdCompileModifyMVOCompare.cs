/*
 * Builds a fresh business document for a product family, either from a version string or from an
 * MVO entry, lets a caller-supplied callback change it, then compiles it and hands the resulting
 * PbaObject to a second callback for checking. The constructors only store the callbacks and
 * inputs, and DoAction does the work in a fixed order: create, apply the MVO configuration,
 * modify, compile, check. When an MVO entry is given, its configuration is applied before the
 * modify callback runs, so the callback sees the MVO settings. A null callback skips its own step.
 */
using System;

using Client.Controller;
using Pritatro.Common.Communication.Pba;
using Client.Commands.AFile;
using BL.Compile.Interface;
using BL.Core.Interface;



using Microsoft.Win32;
using Client.Commands.AEditCmd;

using BL.Core.Interface.EventCommands;
using System.Windows;
using Pritatro.Common.Communication;
using Pritatro.Common.CustomException;
using System.Windows.Forms;
using BL.OperationsForTest;
using BL.Operations.Interfaces;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Client.Migration.ProgramaStatus;

namespace Client.Commands.CompileTest
{
    public class CmdCompileModifyMVOCompare : IMenuCommand
    {
        public CmdCompileModifyMVOCompare() { }
        /// <summary>
        /// Receives the new document after creation; when it is null, neither the MVO configuration
        /// nor any modification is applied.
        /// </summary>
        Action<IBLDocument> actionModifyDocument;
        Action<PbaObject> checkPackResult;
        /// <summary>
        /// Stays None when the parameterless constructor is used, since that constructor sets
        /// nothing.
        /// </summary>
        protected ProductFamily productFamily=ProductFamily.None;
        protected MVOEntry mvoEntry;
        /// <summary>
        /// Version text for BLVersion when no MVO entry is set; the MVO constructor derives it from
        /// the entry's version instead.
        /// </summary>
        protected string CPVersion = "";

        public CmdCompileModifyMVOCompare(ProductFamily pf, string cpVersion, Action<IBLDocument> actionModifyDoc, Action<PbaObject> checkPackResult)
        {
            this.actionModifyDocument = actionModifyDoc;
            this.checkPackResult = checkPackResult;
            this.productFamily = pf;
            this.CPVersion = cpVersion;
        }

        /// <summary>
        /// Construct Compile Command by mvo entry
        /// </summary>
        /// <param name="pf">Product Family</param>
        /// <param name="mvo">mvo entry</param>
        /// <param name="actionModifyDoc"></param>
        /// <param name="checkPackResult"></param>
        public CmdCompileModifyMVOCompare(ProductFamily pf, MVOEntry mvo, Action<IBLDocument> actionModifyDoc, Action<PbaObject> checkPackResult)
        {
            this.actionModifyDocument = actionModifyDoc;
            this.checkPackResult = checkPackResult;
            this.productFamily = pf;
            this.mvoEntry = mvo;
            // DoAction creates the document from mvoEntry rather than from this string whenever an
            // entry is set.
            this.CPVersion = mvo.Version.ToStandVersionString();
        }
        #region IMenuCommand Members

        public bool CanAction()
        { return true; }

        public void DoAction(object arg)
        {

            //create new document
            IBLDocument bLDocument = null;
            // A null entry selects version-based creation; otherwise the document is created
            // together with the MVO entry.
            if (mvoEntry == null)
            {
                bLDocument = CmdOpenPBA.CreateFullDocument(productFamily, new BLVersion(this.CPVersion));
            }
            else
            {
                bLDocument = CmdOpenPBA.CreateFullDocumentWithMVO(productFamily, mvoEntry);
            }
            if (actionModifyDocument != null)
            {
                if (mvoEntry != null)
                {

                    // The MVO configuration is applied inside the modify branch, so it is skipped
                    // when actionModifyDocument is null.
                    BLOperationsForTest_Factory.SingleInstance.ApplyMVO2Configuration(bLDocument, mvoEntry);
                }

                actionModifyDocument(bLDocument);
            }

            if (this.checkPackResult != null)
            {

                // Compilation runs only when a checker exists, so a null checkPackResult skips the
                // compile entirely.
                var pbaObject = BLOperationsForTest_Factory.SingleInstance.Compile(bLDocument, true);

                checkPackResult(pbaObject);
            }
        }


        #endregion

    }
}
