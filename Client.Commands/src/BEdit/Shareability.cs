/*
 * Flags enum in which each nonzero value is a distinct single bit, so values can be combined with
 * bitwise OR. Analysis is zero, so it means no flag is set, and it cannot be detected with a
 * bitwise AND test.
 */
#region Using Directives

using System;
using BL.Core.Interface;
using BL.Operations;
using BL.Utility;
using Client.Controller;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDefinition;

using UI.Lib;
using RFResourceRepository;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Utility.Parser;
using BL.OperationsForTest;
using BL.OperationsForTest.Interfaces;

#endregion

namespace Client.Commands.BEdit
{
    [Flags]
    public enum Shareability
    {
        Analysis = 0x00000000,
        NoShareBySelf = 0x00000001,
        NoShareByReferSet = 0x00000002,
        PossibleShare = 0x00000004,
        CanShare = 0x00000008
    }
}
