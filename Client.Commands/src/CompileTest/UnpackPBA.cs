/*
 * Declares two delegate types that take an IBLDocument and return nothing. The first also receives
 * the path of a PBA file; the second receives only the document.
 */
using Client.Controller;
using Client.Controller.TestHelper;

using Pritatro.Common.Communication.Pba;
using BL.Core.Interface;
using System.Windows.Forms;

using RFResourceRepository;
using Pritatro.CommonCPS.Server.CommonDefinition;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDefinition.Console;
using BL.Operations;
using BL.Utility;
using BL.Utility.Parser;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.Error;
using BL.Constructor.Interface;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.EntityModel.Mvo;
using BL.Shared;
using Pritatro.CommonCPS.Server.EntityModel.PacketServices;
using Pritatro.CommonCPS.Server.CommonLib;
using BL.OperationsForTest;
using Pritatro.CommonCPS.Server.EntityModel.Enumeration;
using BL.Operations.Interfaces;
using BL.Operations.Factories;

namespace Client.Commands.CompileTest
{
    /// <summary>
    /// The caller passes the PBA file path together with the document that goes with it.
    /// </summary>
    public delegate void ValidateUnpackDocument(string pbaPath, IBLDocument doc);

    /// <summary>
    /// Nothing is returned, so any correction must be made directly on the passed document.
    /// </summary>
    public delegate void CorrectFieldsInDocument(IBLDocument doc);
}
