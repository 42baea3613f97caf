/*
 * Delegate type that compares a source and a target PbaObject for a product family and returns a
 * list of PBAComparePathResult. The optional filterList defaults to null and isPureDefaultCodeplug
 * defaults to false.
 */
using System.Collections.Generic;
using Pritatro.Common.Communication.Pba;
using RFResourceRepository;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Constructor.Interface;

using BL.Utility;
using BL.Core.Service;

namespace Client.Commands.CompileTest
{
    public delegate List<PBAComparePathResult> CompareRawData(PbaObject sourcePba, PbaObject targetPba, ProductFamily productFamily, List<string> filterList = null, bool isPureDefaultCodeplug = false);
}
