/*
 * For each of four PAC types, writes an XML file holding the sync types description of that type's
 * sync map handler, then asks SyncTypesDescriptionHelper for each type's description. All files
 * are written before the first helper call, and the helper's return values are discarded.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Controller;
using System.Windows.Forms;
using System.IO;
using BL.Core.Interface;
using BL.Operations;
using BL.RadioDataHandler.Factory;
using Pritatro.CommonCPS.CommonContract;
using Pritatro.Common.RadioSyncAlgorithm;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Client.Commands.CExport
{
    public class CmdExportSyncTypesDescription : IMenuCommand
    {
        public CmdExportSyncTypesDescription()
        {
        }

        #region IMenuCommand 成员

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            List<PACType> pacTypeList = new List<PACType>
            {
                PACType.PAC1000,
                PACType.PAC2020,
                PACType.ADP,
                PACType.DOS
            };

            foreach (PACType pacType in pacTypeList)
            {
                BL.RadioDataHandler.Interface.ISyncMapHandler syncMapHandler = RadioDataHandlerFactory.CreateSyncMapHandler(pacType);
                CreateEmptySyncMapXML(pacType, syncMapHandler);
            }

            foreach (PACType pacType in pacTypeList)
            {
                SyncTypesDescriptionHelper.Instance.GetSyncTypesDescription(pacType);
            }
        }

        private void CreateEmptySyncMapXML(PACType pri_PACType, BL.RadioDataHandler.Interface.ISyncMapHandler syncMapHandler)
        {
            // The file name is the PAC type's name plus _EmptySyncMapXML.xml, e.g.
            // PAC2020_EmptySyncMapXML.xml, resolved against the process's current directory.
            string path = System.IO.Path.GetFullPath(string.Concat(pri_PACType.ToString(), "_EmptySyncMapXML.xml"));

            // The handler must be a BaseSyncMapHandler; for any other type the as cast yields null
            // and the member access below throws NullReferenceException.
            BL.MapOfSyncProperties.BaseSyncMapHandler syncMap = syncMapHandler as BL.MapOfSyncProperties.BaseSyncMapHandler;

            Serializer.Serialize_DataContract_ToXMLFile(syncMap.syncTypesDescription, path);
        }

        #endregion
    }
}
