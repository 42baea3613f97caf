#region using

using System.Windows.Forms;
using Pritatro.CommonCPS.Server.CommonDBConstants;

using Pritatro.CommonCPS.Server.CommonDefinition;
using Client.Controller;
using BL.Core.Interface;
using BL.Operations;
using RFResourceRepository;

using RFResourceRepository;

using UI.Lib;
using RFResourceRepository;
using BL.Compile;

#endregion

namespace Client.Commands.AFile
{
}
