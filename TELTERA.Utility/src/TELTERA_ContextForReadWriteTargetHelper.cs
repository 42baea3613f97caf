/*
 * Builds the write plan for a radio by comparing a target codeplug with the radio's current one
 * and adding file sets, reboot counts and validation entries to a PbaObject. After a read, it
 * copies what the radio reported back into the codeplug and entity models. ProcessWrite is the
 * entry point for writes: it checks for a factory reset first, and a reset suppresses every other
 * step. Otherwise firmware, provisioning, home set, license, application, configuration, APN,
 * SimpleTouch and certificate steps run in that order, each appending to pba.FileSetList.
 * Configuration-style steps render parts of the BL document tree into XML strings and store them
 * as UTF-8 bytes in FileItems. ImportSi500FromXml goes the other way, using the embedded template
 * as a map from XML properties to record field paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BL.Compile.Interface;
using BL.Compile.Interface.Parameters;
using BL.Constructor.ModelTiering;
using BL.Core.Interface;
using NORTAVEL.Constructor.ModelTiering;
using Pritatro.Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.CommonLib;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using TELTERA.RadioFeatures;
using TELTERA.RadioFeatures.Consts;
using CommonUtility;

namespace TELTERA.Utility
{
    /// <summary>
    /// Static helpers only; GetTargetCodeplug, GetBLDocument and GetDeviceInfo are called
    /// unqualified and are not declared here, so they resolve through the
    /// ContextForWriteTargetHelper base, which supplies the target codeplug, document and device
    /// info every step reads.
    /// </summary>
    public class TELTERA_ContextForReadWriteTargetHelper : ContextForWriteTargetHelper
    {
        public const string ApkApplication = "ApkApplication";
        public const string ApkApplicationList = "ApkApplicationList";
        #region processWrite
        /// <summary>
        /// ProcessFactoryReset must run first because it sets pba.IsFactoryResetOp; when that is
        /// set, no other file set, reboot or validation entry is planned, so a reset write carries
        /// only the reset and its single reboot.
        /// </summary>
        public static void ProcessWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            ProcessFactoryReset(contextForWriteTarget, pba);
            if (!pba.IsFactoryResetOp)
            {
                ProcessFirmwareForWrite(contextForWriteTarget, pba);
                ProcessPackageProvisioningForWrite(contextForWriteTarget, pba);
                ProcessHomeSetForWrite(contextForWriteTarget, pba);
                ProcessCFSForWrite(contextForWriteTarget, pba);
                ProcessApkApplication(contextForWriteTarget, pba);
                ProcessConfiguration(contextForWriteTarget, pba);
                ProcessAPNList(contextForWriteTarget, pba);
                ProcessSimpleTouch(contextForWriteTarget, pba);
                ProcessCertificate(contextForWriteTarget, pba);

                // Only a DenaliCodeplug target gets a DenaliCPValidationInfo; its serial number
                // always comes from the device info, while the remaining values need a document
                // with a current radio.
                if (GetTargetCodeplug(contextForWriteTarget) is DenaliCodeplug)
                {
                    pba.DenaliValidInfo = new DenaliCPValidationInfo();
                    pba.DenaliValidInfo.SerialNumber = GetDeviceInfo(contextForWriteTarget).SerialNumber;
                    IBLDocument curDoc = GetBLDocument(contextForWriteTarget);
                    if (curDoc != null && curDoc.CurRadio != null)
                    {
                        // RadioUuid is filled only when ExtendedFields holds at least one record
                        // and that first record has the string child; otherwise it keeps its
                        // default.
                        IRecSet extendedFields = ((INode)curDoc.CurRadio).GetChild("ExtendedFields") as IRecSet;
                        if (extendedFields.TotalNum > 0)
                        {
                            IStrField radUuidStrF = ((INode)extendedFields[0]).GetChild("RadInfoLabtoolUUID_42562") as IStrField;
                            if (radUuidStrF != null)
                            {
                                pba.DenaliValidInfo.RadioUuid = radUuidStrF.Value;
                            }
                        }
                        // Codeplug version is read from the radio identity model option record of
                        // Radios, and the model number from the first top-level VirtualRadioModel
                        // record.
                        IRecord general = ((INodePath)curDoc.Root).GetRadioIdentityModelOptionRecord("Radios");
                        pba.DenaliValidInfo.CodeplugVersion = (((INodePath)general).GetField("RadInfoGeneralCodeplugVersion_A7683") as IStrField).Value;
                        IRecord model = ((INodePath)curDoc.Root).GetRecSetOfTopLevel("VirtualRadioModel")[0];
                        pba.DenaliValidInfo.ModelNumber = (((INodePath)model).GetField("RadInfoGeneralModelNumber_A8539") as IStrField).Value;
                    }
                }
            }
        }

        /// <summary>
        /// Plans a firmware image only when the target names a firmware UUID that differs from the
        /// current codeplug's; a null target UUID means nothing is sent and the radio keeps its
        /// firmware.
        /// </summary>
        private static void ProcessFirmwareForWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            IPBBCodeplug targetCP = (IPBBCodeplug)GetTargetCodeplug(contextForWriteTarget);
            IPBBCodeplug currCP = (IPBBCodeplug)contextForWriteTarget.CurrentCodeplug;

            if (targetCP.TELTERAFirmwareUuid != null)
            {
                // A null current UUID against a set target counts as different, so the first
                // firmware assignment is always written.
                if (targetCP.TELTERAFirmwareUuid != currCP.TELTERAFirmwareUuid)
                {
                    // Each planned image adds one reboot and a FirmwareSupportedDevCfgVer
                    // validation entry taken from the target firmware's supportDevCfgVer.
                    pba.UpdateData.MemoryImages.Add(new RadioImage(RadioImage.UpdateFileType.TELTERAFirmware, targetCP.TELTERAFirmware.FileUuid.ToString()));
                    pba.RebootCount++;
                    pba.ValidationInfos.Add(new ValidationInfo("FirmwareSupportedDevCfgVer", targetCP.TELTERAFirmware.supportDevCfgVer));
                }
            }
        }

        /// <summary>
        /// Uses the same change test as firmware, on ProvisioningUuid, and sends the package as a
        /// single-item TELTERAProvisioningPackage file set.
        /// </summary>
        private static void ProcessPackageProvisioningForWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            Codeplug cpTarget = GetTargetCodeplug(contextForWriteTarget);
            Codeplug cpOld = contextForWriteTarget.CurrentCodeplug;

            if (cpTarget.ProvisioningUuid != null)
            {
                if (cpTarget.ProvisioningUuid != cpOld.ProvisioningUuid)
                {
                    FileSet fileSet = new FileSet("TELTERAProvisioningPackage");
                    // FileSize is filled from the package's RebootCount, or 0 when RebootCount has
                    // no value.
                    FileItem fileItem = new FileItem() { URI= cpTarget.Provisioning.FileUuid.ToString(), FileSize= cpTarget.Provisioning.RebootCount.HasValue ? cpTarget.Provisioning.RebootCount.Value : 0 };
                    fileSet.FileItemsList.Add(fileItem);
                    pba.FileSetList.Add(fileSet);

                    // A package that declares a stage marks the whole write as staged; a null
                    // IsContainStage counts as false and never clears a flag set elsewhere.
                    if (cpTarget.Provisioning.IsContainStage.HasValue == true ? cpTarget.Provisioning.IsContainStage.Value : false)
                    {
                        pba.IsStaged = true;
                    }
                    // Reboots accumulate across steps. For example, a firmware change (1) plus a
                    // package with RebootCount 2 raises pba.RebootCount by 3 in one write.
                    pba.RebootCount += cpTarget.Provisioning.RebootCount.HasValue ? cpTarget.Provisioning.RebootCount.Value : 0;
                }
            }
        }

        /// <summary>
        /// Sets IsFactoryResetOp and adds one reboot only when the target's IsFactoryReset is true;
        /// null or false leave pba unchanged. The as-cast turns a target that is not an
        /// IPBBCodeplug into a no-op rather than a cast exception.
        /// </summary>
        private static void ProcessFactoryReset(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {           
            IPBBCodeplug cpTarget = (IPBBCodeplug)(GetTargetCodeplug(contextForWriteTarget) as IPBBCodeplug);

            if (pba != null && cpTarget != null)
            {
                if(cpTarget.IsFactoryReset.HasValue)
                {
                    if(cpTarget.IsFactoryReset.Value == true)
                    {
                        pba.IsFactoryResetOp = true;
                        pba.RebootCount++;
                    }
                }
            }
        }
        /// <summary>
        /// Sends the home set when its UUID changed, or when a TELTERACodeplug target has
        /// IsForceWriteHomeSet true, so a forced write resends an unchanged home set. Both paths
        /// need a non-null target UUID, and this step never removes a home set.
        /// </summary>
        private static void ProcessHomeSetForWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            IPBBCodeplug targetCP = (IPBBCodeplug)GetTargetCodeplug(contextForWriteTarget);
            IPBBCodeplug currCP = (IPBBCodeplug)contextForWriteTarget.CurrentCodeplug;

            bool checkForWriteOrNot = false;
            if (targetCP.TELTERAHomeSetUuid != null)
            {
                if (targetCP.TELTERAHomeSetUuid != currCP.TELTERAHomeSetUuid)
                {
                    checkForWriteOrNot = true;
                }
            }

            if (targetCP.TELTERAHomeSetUuid != null && targetCP is TELTERACodeplug)
            {
                var isForceWriteHomeSet = ((TELTERACodeplug)targetCP).IsForceWriteHomeSet;
                // Compared with true, so false (or null, if the property is nullable) leaves the
                // decision to the UUID test above.
                if (isForceWriteHomeSet == true)
                {
                    checkForWriteOrNot = true;
                }
            }

            if (checkForWriteOrNot)
            {
                FileSet fileSet = new FileSet("TELTERAHomeSet");
                // Unlike provisioning, this item carries only the URI of the home set file.
                FileItem fileItem = new FileItem() { URI = targetCP.TELTERAHomeSet.FileUuid.ToString() };
                fileSet.FileItemsList.Add(fileItem);
                pba.FileSetList.Add(fileSet);
            }
        }

        /// <summary>
        /// Parses the target's AppCFS XML and scans every child of every LICENSES element. A child
        /// whose text parses as the integer 32 records the target's RadioUuid on pba. If that child
        /// is named after TELTERAFeatureCode.TELTERAProvisioningPackage, a fixed-URI item is also
        /// added to the TELTERALicense set.
        /// </summary>
        private static void ProcessCFSForWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {           
            IPBBCodeplug targetCP = (IPBBCodeplug)GetTargetCodeplug(contextForWriteTarget);

            if (targetCP.AppCFS != null)
            {
                XmlDocument cfsDoc = new XmlDocument();
                // LoadXml throws XmlException on malformed AppCFS, and nothing here catches it, so
                // it propagates out of ProcessWrite.
                cfsDoc.LoadXml(targetCP.AppCFS);
                XmlNodeList licenses = cfsDoc.GetElementsByTagName(LicenseTags.LICENSES);
                FileSet licenseFileSet = new FileSet("TELTERALicense");

                if (licenses.Count > 0)
                {                 
                    foreach (var license in licenses)
                    {
                        foreach (XmlNode child in ((XmlNode)license).ChildNodes)
                        {
                            var enabled = 0;
                            // Text such as 32 qualifies; 31, empty text or non-numeric text is
                            // skipped without error.
                            if (int.TryParse(child.InnerText, out enabled) && enabled == 32)
                            {
                                pba.RadioUuid = ((targetCP as Codeplug).RadioUuid.ToString());
                                if (child.Name == TELTERAFeatureCode.TELTERAProvisioningPackage.ToString())
                                {
                                    FileItem fileItem = new FileItem() { Name = "TELTERAProvisioningPackage" };
                                    // The URI is a fixed string and is not derived from the
                                    // codeplug or the license entry.
                                    fileItem.URI = "9375A1B4-3AE6-4AC0-BE04-C76C242D92B6";
                                    licenseFileSet.FileItemsList.Add(fileItem);
                                }
                            }
                        }
                    }

                    // The set is attached whenever pba.RadioUuid is non-empty, whether that comes
                    // from a qualifying child above or was already set on pba. It can therefore be
                    // sent with no items when no qualifying child was the provisioning package.
                    if (!string.IsNullOrEmpty(pba.RadioUuid))
                    {
                        pba.FileSetList.Add(licenseFileSet);
                    }
                }
            }
        }

        /// <summary>
        /// Diffs application lists in two passes. The install pass takes each target app whose name
        /// and version code pair is absent from the current codeplug. The uninstall pass takes each
        /// current app with no target app of the same name at an equal or higher version code.
        /// Example: current A v3 with target A v5 installs A and uninstalls nothing (5 &gt;= 3);
        /// target A v2 instead installs A v2 and uninstalls A (2 &lt; 3).
        /// </summary>
        private static void ProcessApkApplication(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            IPBBCodeplug targetCP = (IPBBCodeplug)GetTargetCodeplug(contextForWriteTarget);
            IPBBCodeplug currentCP = (IPBBCodeplug)contextForWriteTarget.CurrentCodeplug;

            if (targetCP.TELTERAApplications != null)
            {
                FileSet installFileSet = new FileSet("TELTERAApplicationInstall");

                foreach (var app in targetCP.TELTERAApplications)
                {
                    FileItem fileItem = new FileItem() { URI = app.FileUuid.ToString(), Name = app.PackageName };
                    // A null current list means every target app is installed.
                    if (currentCP.TELTERAApplications == null ||
                        (currentCP.TELTERAApplications != null && currentCP.TELTERAApplications.Count(p => p.PackageName == app.PackageName && p.PackageVersionCode == app.PackageVersionCode) == 0))
                    {
                        installFileSet.FileItemsList.Add(fileItem);
                    }
                }

                // Empty sets are not added, so identical lists produce no application file set;
                // when both are added, install comes before uninstall in FileSetList.
                if (installFileSet.FileItemsList.Count > 0)
                {
                    pba.FileSetList.Add(installFileSet);
                }
            }

            if (currentCP.TELTERAApplications != null)
            {
                FileSet uninstallFileSet = new FileSet("TELTERAApplicationUninstall");
                foreach (var app in currentCP.TELTERAApplications)
                {
                    // Uninstall items carry only the package name, with no URI.
                    FileItem fileItem = new FileItem() { Name = app.PackageName };
                    // A null target list means every current app is uninstalled.
                    if (targetCP.TELTERAApplications == null ||
                        (targetCP.TELTERAApplications != null && targetCP.TELTERAApplications.Count(p => p.PackageName == app.PackageName && p.PackageVersionCode >= app.PackageVersionCode) == 0))
                    {
                        uninstallFileSet.FileItemsList.Add(fileItem);
                    }
                }

                if (uninstallFileSet.FileItemsList.Count > 0)
                {
                    pba.FileSetList.Add(uninstallFileSet);
                }
            }
        }
        #endregion
        #region processRead
        /// <summary>
        /// Replaces the codeplug's application list with the apps reported in pba.TelteraReadData,
        /// reusing the existing list object when there is one. Each app's name, version name,
        /// version code and label are copied. AppSetting becomes the app count as an
        /// invariant-culture string, for example 3 apps give "3", or null when zero apps were read.
        /// </summary>
        public static void GetApplications(Codeplug codeplug, PbaObject pba, IBLDocument doc)
        {
            if ((codeplug as IPBBCodeplug).TELTERAApplications != null)
            {
                (codeplug as IPBBCodeplug).TELTERAApplications.Clear();
            }
            else
            {
                (codeplug as IPBBCodeplug).TELTERAApplications = new List<TELTERAApplication>();
            }
            // With no read data or no app list, the list is left empty and AppSetting keeps its
            // previous value.
            if (pba.TelteraReadData != null && pba.TelteraReadData.Apps != null)
            {
                foreach (var app in pba.TelteraReadData.Apps)
                {
                    TELTERAApplication application = new TELTERAApplication();
                    application.PackageName = app.Name;
                    application.PackageVersion = app.VersionName;
                    application.PackageVersionCode = app.VersionCode;
                    application.PackageLabel = app.Label;
                    (codeplug as IPBBCodeplug).TELTERAApplications.Add(application);
                }
                (codeplug as IPBBCodeplug).AppSetting = pba.TelteraReadData.Apps.Count == 0 ? null : pba.TelteraReadData.Apps.Count.ToString(CultureInfo.InvariantCulture);  
            }
        }

        /// <summary>
        /// Populates Entity Models after successfully reading the radio
        /// </summary>
        /// <param name="jpData" type="CruncherData">
        /// <para>
        /// CruncherData
        /// </para>
        /// </param>
        /// <param name="pba" type="PbaObject">
        /// <para>
        /// PBA Object
        /// </para>
        /// </param>
        /// <param name="devInfo" type="DeviceInfo">
        /// <para>
        /// Device Info
        /// </para>
        /// </param>
        public static void PopulateDBColumnsAfterRead
            (CruncherData jpData, PbaObject pba, DeviceInfo devInfo)
        {
            // Every step except the FileCollection one needs TelteraReadData; without it,
            // firmware, identity, CFS and feature status stay as they were.
            if (pba.TelteraReadData != null)
            {
                jpData.Codeplug.FirmwareVersion = pba.TelteraReadData.FirmwareVersion;
                jpData.Radio.SerialNumber = devInfo.SerialNumber;
                // IMEI and ManufacturerName are copied only for IPBBRadio radios; the manufacturer
                // comes from the device info viewed as TELTERADeviceInfo.
                if (jpData.Radio is IPBBRadio)
                {
                    (jpData.Radio as IPBBRadio).IMEI = devInfo.IMEI;
                    (jpData.Radio as IPBBRadio).ManufacturerName = (devInfo as TELTERADeviceInfo).ManufacturerName;
                }
                (jpData.Codeplug as IPBBCodeplug).IsStaged = pba.IsStaged;
                (jpData.Codeplug as IPBBCodeplug).TELTERAFirmwareVersion = pba.TelteraReadData.TELTERAFirmwareVersion;
                (jpData.Codeplug as IPBBCodeplug).AppCFS = CommonUtility.CFSUtility.GenerateCFS(PacIdentifier.TELTERA, (jpData.Radio as IPBBRadio).ProductIdentifier, jpData.Radio.ModelNumber, pba.TelteraReadData.License, Pritatro.Common.Communication.CommonUtil.CFSSigningFormat.ToValue, (int)FeatureApplyCategory.Normal);

                // For a TELTERARadio, each existing RadioFeature is marked Enabled in its current,
                // working and display status when a license matches it, and Allowed otherwise.
                // Every feature is also stamped as a Dataport-sourced Lite feature with the
                // device's model number, IMEI and the radio's product identifier.
                if (jpData.Radio is TELTERARadio)
                {                    
                    for (int i = 0; i < jpData.Radio.RadioFeatures.Count; i++)
                    {
                        TELTERAFeatureCode featureCode;
                        // A license matches when it parses as a TELTERAFeatureCode whose numeric
                        // value equals the feature's FeatureName; TryParse guards Enum.Parse so
                        // unparseable strings are ignored. Example: a license naming a code whose
                        // value is 7 enables the feature with FeatureName 7. Enum.TryParse also
                        // accepts a numeric string, which yields that number.
                        if (pba.TelteraReadData.License.Where(m=> { return Enum.TryParse<TELTERAFeatureCode>(m, out featureCode) && (int)Enum.Parse(typeof(TELTERAFeatureCode), m) == jpData.Radio.RadioFeatures.ElementAt(i).FeatureName; }).Count() > 0)
                        {
                            jpData.Radio.RadioFeatures.ElementAt(i).CurrentStatus = (int)RadioFeatureConsts.LicenseEligibility.Enabled;
                            jpData.Radio.RadioFeatures.ElementAt(i).WorkingStatus = (int)RadioFeatureConsts.LicenseEligibility.Enabled;
                            jpData.Radio.RadioFeatures.ElementAt(i).DisplayStatus = (int)RadioFeatureConsts.LicenseEligibility.Enabled;
                        }
                        else
                        {
                            jpData.Radio.RadioFeatures.ElementAt(i).CurrentStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed;
                            jpData.Radio.RadioFeatures.ElementAt(i).WorkingStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed;
                            jpData.Radio.RadioFeatures.ElementAt(i).DisplayStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed;
                        }
                        jpData.Radio.RadioFeatures.ElementAt(i).LicenseFrom = (int)RadioFeatureConsts.LicenseFrom.Dataport;
                        jpData.Radio.RadioFeatures.ElementAt(i).ModelNumber = devInfo.ModelNumber;
                        jpData.Radio.RadioFeatures.ElementAt(i).ProductIdentifier = (jpData.Radio as TELTERARadio).ProductIdentifier;
                        jpData.Radio.RadioFeatures.ElementAt(i).IMEI = devInfo.IMEI;
                        jpData.Radio.RadioFeatures.ElementAt(i).FeatureType = (int)RadioFeatureConsts.FeatureType.Lite;
                    }
                }

                // For a DenaliRadio, the feature list is requested from CFSUtility for the product
                // string LRX L30 with the radio's model and device serial number, not taken from
                // the radio. Each returned feature gets the same status and stamping rules and is
                // appended to the radio's RadioFeatures, not merged with existing entries.
                if (jpData.Radio is DenaliRadio)
                {
                    List <RadioFeature> radioFeatures = CFSUtility.GetRadioFeatureRequests(PacIdentifier.Denali, "LRX L30", jpData.Radio.ModelNumber, devInfo.SerialNumber);
                    for(int i=0;i<radioFeatures.Count;i++)
                    {
                        TELTERAFeatureCode featureCode;
                        if (pba.TelteraReadData.License.Where(m => { return Enum.TryParse<TELTERAFeatureCode>(m, out featureCode) && (int)Enum.Parse(typeof(TELTERAFeatureCode), m) == radioFeatures.ElementAt(i).FeatureName; }).Count() > 0)
                        {
                            radioFeatures.ElementAt(i).CurrentStatus = (int)RadioFeatureConsts.LicenseEligibility.Enabled;
                            radioFeatures.ElementAt(i).WorkingStatus = (int)RadioFeatureConsts.LicenseEligibility.Enabled;
                            radioFeatures.ElementAt(i).DisplayStatus = (int)RadioFeatureConsts.LicenseEligibility.Enabled;
                        }
                        else
                        {
                            radioFeatures.ElementAt(i).CurrentStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed;
                            radioFeatures.ElementAt(i).WorkingStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed;
                            radioFeatures.ElementAt(i).DisplayStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed;
                        }
                        radioFeatures.ElementAt(i).LicenseFrom = (int)RadioFeatureConsts.LicenseFrom.Dataport;
                        radioFeatures.ElementAt(i).ModelNumber = devInfo.ModelNumber;
                        radioFeatures.ElementAt(i).IMEI = devInfo.IMEI;
                        radioFeatures.ElementAt(i).ProductIdentifier = (jpData.Radio as DenaliRadio).ProductIdentifier;
                        radioFeatures.ElementAt(i).FeatureType = (int)RadioFeatureConsts.FeatureType.Lite;
                        jpData.Radio.RadioFeatures.Add(radioFeatures.ElementAt(i));
                    }
                }
            }

            // Runs whether or not read data exists: when a FileCollection file set came back, the
            // first item of the first such set supplies the codeplug's UE file content and
            // retrieved log file name.
            if (pba.FileSetList.Count(m => m.Name == "FileCollection") > 0)
            {
                (jpData.Codeplug as IPBBCodeplug).UEFileContent = pba.FileSetList.First(m => m.Name == "FileCollection").FileItemsList[0].FileContent;
                (jpData.Codeplug as IPBBCodeplug).RetrievedLogFileName = pba.FileSetList.First(m => m.Name == "FileCollection").FileItemsList[0].Name;
            }

        }
        #endregion
        #region Configuration
        /// <summary>
        /// Collects Si500, WiFi list and whitelist items into one Configuration file set, in that
        /// item order. The set is added to pba only when at least one item was produced, and each
        /// sub-step acts only when the target has a ConfigurationUuid.
        /// </summary>
        public static void ProcessConfiguration(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            FileSet config = new FileSet("Configuration");

            ProcessSi500(contextForWriteTarget, pba, config);
            ProcessWiFiList(contextForWriteTarget, config);
            ProcessWhiteList(contextForWriteTarget, pba, config);

            if (config.FileItemsList.Count > 0)
            {
                pba.FileSetList.Add(config);
            }
        }

        private static void ProcessSi500(ContextForWriteTarget contextForWriteTarget, PbaObject pba, FileSet config)
        {
            TELTERACodeplug targetCP = (TELTERACodeplug)GetTargetCodeplug(contextForWriteTarget);

            // Needs a visible, non-empty top-level Si500 record set. The XML is built from the
            // whole document (record is null) and named after the target's Configuration, and an
            // Si500 validation entry with version 1.1.0 is added alongside the item.
            if (targetCP.ConfigurationUuid.HasValue)
            {
                IBLDocument document = GetBLDocument(contextForWriteTarget);
                IRecSet si500Set = ((INodePath)document.Root).GetRecSetOfTopLevel("Si500");
                if (si500Set != null && si500Set.Count() > 0 && ((INode)si500Set).Visible)
                {
                    string content = ExportSi500ToXml(document, null, targetCP.Configuration.Name);
                    FileItem item = new FileItem();
                    item.Name = "Si500";
                    item.FileContent = Encoding.UTF8.GetBytes(content);
                    config.FileItemsList.Add(item);
                    pba.ValidationInfos.Add(new ValidationInfo("Si500", "1.1.0"));
                }
            }
        }

        /// <summary>
        /// SimpleTouch gets its own file set rather than joining Configuration, and is built from
        /// the first record of a visible, non-empty top-level SimpleTouch set.
        /// </summary>
        private static void ProcessSimpleTouch(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            var codeplugTargeted = GetTargetCodeplug(contextForWriteTarget) as TELTERACodeplug;
            if (codeplugTargeted.ConfigurationUuid.HasValue)
            {
                IBLDocument document = GetBLDocument(contextForWriteTarget);
                IRecSet simpleTouchSet = ((INodePath)document.Root).GetRecSetOfTopLevel("SimpleTouch");
                if (simpleTouchSet != null && simpleTouchSet.Count() > 0 && ((INode)simpleTouchSet).Visible)
                {
                    string content = ExportSimpleTouchToXml(simpleTouchSet[0]);
                    FileSet config = new FileSet("SimpleTouch");
                    FileItem item = new FileItem();
                    item.Name = "SimpleTouch";
                    item.FileContent = Encoding.UTF8.GetBytes(content);
                    config.FileItemsList.Add(item);
                    pba.FileSetList.Add(config);
                }
            }
        }
        #endregion

        /// <summary>
        /// Installs each target certificate whose PackageName does not appear in the current
        /// codeplug. Unlike applications, there is no version comparison and no per-certificate
        /// uninstall. The three bulk flags on a TELTERACodeplug add item-less marker file sets
        /// after any install set, in the order uninstall-all, disable-all, enable-all.
        /// </summary>
        private static void ProcessCertificate(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            var targetCP = (IPBBCodeplug)GetTargetCodeplug(contextForWriteTarget);
            var currCP = (IPBBCodeplug)contextForWriteTarget.CurrentCodeplug;

            FileSet cert = new FileSet("TELTERACertificate");
            // The if governs only the foreach; the add-if-non-empty check below runs either way
            // and skips an empty set.
            if (targetCP.TELTERACertificates != null)
            foreach (var c in targetCP.TELTERACertificates)
            {
                FileItem fileItem = new FileItem() { URI = c.FileUuid.ToString(), Name = c.PackageName };
                if (currCP.TELTERACertificates == null ||
                    (currCP.TELTERACertificates !=null && currCP.TELTERACertificates.Count(p => p.PackageName == c.PackageName)==0))
                {
                    cert.FileItemsList.Add(fileItem);
                }
            }
            if (cert.FileItemsList.Count > 0)
            {
                pba.FileSetList.Add(cert);
            }

            // Each flag is compared with true, so false or null adds no marker; more than one
            // marker can be added in the same write.
            if ((targetCP as TELTERACodeplug).IsUserCertUninstallAll == true)
            { 
                pba.FileSetList.Add(new FileSet("TELTERAUninstallAllCertificate"));
            }
            if ((targetCP as TELTERACodeplug).IsSysCertDisableAll == true)
            {
                pba.FileSetList.Add(new FileSet("TELTERADisableAllCertifcate"));
            }
             if((targetCP as TELTERACodeplug).IsSysCertEnableAll == true)
            {
                pba.FileSetList.Add(new FileSet("TELTERAEnableAllCertificate"));
            }
        }

        #region WiFi List
        /// <summary>
        /// Adds a WiFiList item when the first record of a visible top-level WiFiList set exists;
        /// that record's Wifi child record set is rendered by ExportWiFiListToXml.
        /// </summary>
        private static void ProcessWiFiList(ContextForWriteTarget contextForWriteTarget, FileSet config)
        {
            TELTERACodeplug codeplugTargeted = (TELTERACodeplug)GetTargetCodeplug(contextForWriteTarget);
            if (codeplugTargeted.ConfigurationUuid.HasValue)
            {
                IBLDocument document = GetBLDocument(contextForWriteTarget);
                IRecSet telteraWifiListSet = ((INodePath)document.Root).GetRecSetOfTopLevel("WiFiList");
                if (telteraWifiListSet != null && telteraWifiListSet[0] != null && ((INode)telteraWifiListSet).Visible)
                {
                    IRecSet wifiSet = ((INode)telteraWifiListSet[0]).GetChild("Wifi") as IRecSet;

                    FileItem item = new FileItem();
                    item.Name = "WiFiList";
                    item.FileContent = Encoding.UTF8.GetBytes(ExportWiFiListToXml(wifiSet));
                    config.FileItemsList.Add(item);
                }
            }
        }

        /// <summary>
        /// Reaches the current radio through the record set's owning document and reads the
        /// ModelNumber string among its direct children. Returns null when no such child exists or
        /// when it is not an IStrField.
        /// </summary>
        private static string GetRadioModelNumber(IRecSet set)
        {
            var node = ((INode)((set as INode).Document).CurRadio).Children
                .Where(x => x.Name == "ModelNumber")
                .FirstOrDefault();
            return (node as IStrField)?.Value;
        }

        /// <summary>
        /// Renders a wap-provisioningdoc whose dialect depends on the model number. Legacy radios
        /// get one shared WIFI_CONFIG characteristic with index-numbered STA parameter names. Other
        /// radios get one characteristic per network and the newer parameter names. A blank model
        /// number throws CommonException before any XML is built.
        /// </summary>
        public static string ExportWiFiListToXml(IRecSet wifiSet)
        {
            var modelNumber = GetRadioModelNumber(wifiSet);
            if (string.IsNullOrWhiteSpace(modelNumber))
            {
                throw new CommonException(CommonErrorCode.codInvalidRadioModelNumber, "Cannot recognize radio model");
            }
            bool legacyConfig = modelNumber.DoesRadioNeedsWiFiLegacyConfig();
            string characteristicType = "WIFI_CONFIG";
            string ssidParam = legacyConfig ? "WIFI_STA_SSID" : "WIFI_SSID";
            string securityMode = legacyConfig ? "WIFI_STA_SECMODE" : "WIFI_SEC_MODE";
            string psk = legacyConfig ? "WIFI_STA_PSK" : "WIFI_WPA_PSK";
            string wep = legacyConfig ? "WIFI_STA_WEP_KEY" : "WIFI_WEP_KEY";
            string noSetting = "NotConfigured";

            XmlDocument doc = new XmlDocument();

            // legacy config doesn't need the standalone="yes"
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", legacyConfig ? null : "yes"));
            XmlElement root = doc.CreateElement("wap-provisioningdoc");
            // Only the legacy form declares the xsi and xsd namespace prefixes on the root.
            if (legacyConfig)
            {
                root.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                root.SetAttribute("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
            }
            root.SetAttribute("version", "1.1");
            doc.AppendChild(root);

            XmlElement element = null;
            // In legacy mode the single characteristic is created before the loop and reused for
            // every record; otherwise element is replaced by a new characteristic at the top of
            // each iteration.
            if (legacyConfig)
            {
                element = doc.CreateElement("characteristic");
                element.SetAttribute("type", characteristicType);
                root.AppendChild(element);
            }

            if (wifiSet != null && wifiSet.Count() > 0)
            {
                // index numbers networks from 1 and is written only in legacy mode, tying one
                // network's parms together inside the shared characteristic. Example: the second
                // network's SSID, security, PSK and WEP parms all carry index 2.
                int index = 1;
                foreach (IRecord record in wifiSet)
                {
                    if (!legacyConfig)
                    {
                        element = doc.CreateElement("characteristic");
                        element.SetAttribute("type", characteristicType);
                        root.AppendChild(element);
                    }
                    IField field = ((INodePath)record).GetField("TELTERAWiFiSSID");
                    XmlElement pElement = doc.CreateElement("parm");
                    pElement.SetAttribute("name", ssidParam);
                    pElement.SetAttribute("value", (field as IStrField).Value);
                    if (legacyConfig)
                    {
                        pElement.SetAttribute("index", index.ToString(CultureInfo.InvariantCulture));
                    }
                    element.AppendChild(pElement);

                    field = ((INodePath)record).GetField("TELTERAWiFiEncryption");

                    // The security mode text comes from a string array field on Definitions named
                    // after the list field, indexed by the ValueChoiceMap key of the selected
                    // choice. Example: if the selected choice's key is 2, values[2] is written.
                    FieldInfo fieldInfo = typeof(Definitions).GetField((field as IField).Name);
                    int key = ((field as IListField).ValueChoiceMap.First(m => m.Value.Name == (field as IListField).Value).Key);
                    string[] values = (string[])(fieldInfo.GetValue(null));
                    string encryptionValue = values[key];

                    pElement = doc.CreateElement("parm");
                    pElement.SetAttribute("name", securityMode);
                    pElement.SetAttribute("value", encryptionValue);
                    if (legacyConfig)
                    {
                        pElement.SetAttribute("index", index.ToString(CultureInfo.InvariantCulture));
                    }
                    element.AppendChild(pElement);

                    IField pswField = ((INodePath)record).GetField("TELTERAWiFiPassword");

                    // The password goes into the PSK parm only for WPA/WPA2-PSK and into the WEP
                    // parm only for WEP; the other parm gets the NotConfigured placeholder.
                    encryptionValue = noSetting;

                    if ((field as IListField).Value == TELTERAWiFiEncryption_Lov.ID_TELTERAWifiEncryption_Lov_WPAWPA2PSK.Key)
                    {
                        encryptionValue = (pswField as IStrField).Value;
                    }

                    pElement = doc.CreateElement("parm");
                    pElement.SetAttribute("name", psk);
                    pElement.SetAttribute("value", encryptionValue);

                    if (legacyConfig)
                    {
                        pElement.SetAttribute("index", index.ToString(CultureInfo.InvariantCulture));
                    }
                    // only add if not empty or legacy - if empty, skip add
                    if (legacyConfig || encryptionValue != noSetting)
                    {
                        element.AppendChild(pElement);
                    }

                    // Reset so the WEP decision does not inherit the password chosen for the PSK
                    // parm.
                    encryptionValue = noSetting;
                    if ((field as IListField).Value == TELTERAWiFiEncryption_Lov.ID_TELTERAWifiEncryption_Lov_WEP.Key)
                    {
                        encryptionValue = (pswField as IStrField).Value;
                    }

                    pElement = doc.CreateElement("parm");
                    pElement.SetAttribute("name", wep);
                    pElement.SetAttribute("value", encryptionValue);

                    if (legacyConfig)
                    {
                        pElement.SetAttribute("index", index.ToString(CultureInfo.InvariantCulture));
                    }

                    // only add if not empty or legacy - if empty, skip add
                    if (legacyConfig || encryptionValue != noSetting)
                    {
                        element.AppendChild(pElement);
                    }
                    index++;
                }
            }

            // FormatXmlDocument produces the returned string, which the caller encodes as UTF-8.
            return CommonUtility.TELTERAXmlUtility.FormatXmlDocument(doc);
        }
        #endregion

        #region WhiteList
        /// <summary>
        /// Unlike the WiFi list, there is no Visible check: any first WhiteList record adds a
        /// WhiteList item. With no WhiteApp records the XML is just an empty
        /// msiApplicationWhitelist root.
        /// </summary>
        private static void ProcessWhiteList(ContextForWriteTarget contextForWriteTarget, PbaObject pba, FileSet config)
        {
            TELTERACodeplug codeplugTargeted = (TELTERACodeplug)GetTargetCodeplug(contextForWriteTarget);
            if (codeplugTargeted.ConfigurationUuid.HasValue)
            {
                IBLDocument document = GetBLDocument(contextForWriteTarget);
                IRecSet telteraWhiteAppListSet = ((INodePath)document.Root).GetRecSetOfTopLevel("WhiteList");

                if (telteraWhiteAppListSet != null && telteraWhiteAppListSet[0] != null)
                {
                    IRecSet whiteAppListSet = ((INode)telteraWhiteAppListSet[0]).GetChild("WhiteApp") as IRecSet;                   

                    FileItem item = new FileItem();
                    item.Name = "WhiteList";
                    item.FileContent = Encoding.UTF8.GetBytes(ExportWhiteListToXml(whiteAppListSet));
                    config.FileItemsList.Add(item);
                }
            }
        }

        /// <summary>
        /// Writes one package element per record. Label, hash, id and version are copied verbatim,
        /// and networkMode is mapped through the Definitions array the same way as the WiFi
        /// security mode.
        /// </summary>
        private static string ExportWhiteListToXml(IRecSet whiteAppListSet)
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement node = document.CreateElement("msiApplicationWhitelist");
            document.AppendChild(node);

            if (whiteAppListSet != null && whiteAppListSet.Count() > 0)
            {
                foreach (IRecord record in whiteAppListSet)
                {
                    XmlElement element = document.CreateElement("package");
                    IField field = ((INodePath)record).GetField("TELTERAWhiteListLabel");
                    element.SetAttribute("label", (field as IStrField).Value);

                    field = ((INodePath)record).GetField("TELTERAWhiteListHash");
                    element.SetAttribute("hash", (field as IStrField).Value);

                    field = ((INodePath)record).GetField("TELTERAWhiteListID");
                    element.SetAttribute("id", (field as IStrField).Value);

                    field = ((INodePath)record).GetField("TELTERAWhiteListVersion");
                    element.SetAttribute("version", (field as IStrField).Value);

                    field = ((INodePath)record).GetField("TELTERAWhiteListNetworkMode");
                    FieldInfo fieldInfo = typeof(Definitions).GetField((field as IField).Name);

                    int key = ((field as IListField).ValueChoiceMap.First(m => m.Value.Name == (field as IListField).Value).Key);
                    string[] values = (string[])(fieldInfo.GetValue(null));
                    string networkModeDesc = values[key];

                    element.SetAttribute("networkMode", networkModeDesc);

                    node.AppendChild(element);
                }
            }
            return CommonUtility.TELTERAXmlUtility.FormatXmlDocument(document);
        }
        #endregion

        #region APN List
        /// <summary>
        /// The APN list gets its own file set and needs a non-empty top-level APNList set; no
        /// Visible check is made here, but ExportAPNListToXml checks the child set's visibility.
        /// </summary>
        private static void ProcessAPNList(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
            TELTERACodeplug codeplugTargeted = (TELTERACodeplug)GetTargetCodeplug(contextForWriteTarget);
            if (codeplugTargeted.ConfigurationUuid.HasValue)
            {
                IBLDocument document = GetBLDocument(contextForWriteTarget);
                IRecSet telteraAPNListSet = ((INodePath)document.Root).GetRecSetOfTopLevel("APNList");

                if (telteraAPNListSet != null && telteraAPNListSet.Count() > 0)
                {
                    IRecSet apnSet = ((INode)telteraAPNListSet[0]).GetChild("APN") as IRecSet;

                    FileSet config = new FileSet("APNList");
                    FileItem item = new FileItem();
                    item.Name = "APNList";
                    // First every single quote in the formatted text, including quotes inside
                    // values, becomes &apos;. Then every double quote, including attribute and
                    // declaration delimiters, becomes a single quote. Swapping the two Replace
                    // calls would also escape the new delimiters.
                    item.FileContent = Encoding.UTF8.GetBytes(ExportAPNListToXml(apnSet).Replace("'", "&apos;").Replace("\"", "\'"));
                    config.FileItemsList.Add(item);
                    pba.FileSetList.Add(config);
                }
            }
        }

        /// <summary>
        /// Builds an apns root with version 8 and one apn element per record, only when the set is
        /// visible and non-empty; otherwise the root is left empty. Attribute order follows the
        /// calls below. Missing or empty string fields are omitted, while protocol and roaming
        /// protocol are list fields mapped through Definitions.
        /// </summary>
        private static string ExportAPNListToXml(IRecSet apnSet)
        {
            XmlDocument document = new XmlDocument();
            XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", "UTF-8", null);
            document.AppendChild(declaration);

            XmlElement nodeApns = document.CreateElement("apns");
            document.AppendChild(nodeApns);
            XmlAttribute attulApns = document.CreateAttribute("version");
            attulApns.Value = "8";
            nodeApns.Attributes.Append(attulApns);
            if (apnSet != null && apnSet.Count() > 0 && ((INode)apnSet).Visible)
            {
                foreach (IRecord record in apnSet)   //loop for Apn
                {
                    XmlElement nodeApn = document.CreateElement("apn");
                    nodeApns.AppendChild(nodeApn);
                    IStrField strField = ((INodePath)record).GetField("TELTERACarrier") as IStrField;
                    AddAttribute(document, nodeApn, "carrier", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBMCC") as IStrField;
                    AddAttribute(document, nodeApn, "mcc", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBMNC") as IStrField;
                    AddAttribute(document, nodeApn, "mnc", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBAPN") as IStrField;
                    AddAttribute(document, nodeApn, "apn", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("TELTERAType") as IStrField;
                    AddAttribute(document, nodeApn, "type", strField == null ? string.Empty : strField.Value);

                    IListField protocalField = ((INodePath)record).GetField("TELTERAProtocol") as IListField;
                    // Same Definitions lookup as the WiFi encryption: the selected choice's key
                    // indexes the string array named after the field.
                    int key = (protocalField.ValueChoiceMap.First(m => m.Value.Name == protocalField.Value).Key);
                    string[] values = (string[])(typeof(Definitions).GetField((protocalField as IField).Name).GetValue(null));
                    string protocol = values[key];
                    ((INodePath)record).GetField("TELTERAProtocol");
                    AddAttribute(document, nodeApn, "protocol", protocol);

                    IListField roamingProtocolField = ((INodePath)record).GetField("TELTERARoamingProtocol") as IListField;
                    int key2 = (roamingProtocolField.ValueChoiceMap.First(m => m.Value.Name == roamingProtocolField.Value).Key);
                    string[] values2 = (string[])(typeof(Definitions).GetField((roamingProtocolField as IField).Name).GetValue(null));
                    string roamingProtocol = values2[key2];
                    ((INodePath)record).GetField("TELTERARoamingProtocol");
                    AddAttribute(document, nodeApn, "roaming_protocol", roamingProtocol);

                    strField = ((INodePath)record).GetField("TELTERAProfileID") as IStrField;
                    AddAttribute(document, nodeApn, "profile_id", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("TELTERAAuthtype") as IStrField;
                    AddAttribute(document, nodeApn, "authtype", strField == null ? string.Empty : strField.Value);

                    strField = ((INodePath)record).GetField("TELTERAProxy") as IStrField;
                    AddAttribute(document, nodeApn, "proxy", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("TELTERAPort") as IStrField;
                    AddAttribute(document, nodeApn, "port", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("TELTERAUser") as IStrField;
                    AddAttribute(document, nodeApn, "user", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("TELTERAPassword") as IStrField;
                    AddAttribute(document, nodeApn, "password", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBMMSC") as IStrField;
                    AddAttribute(document, nodeApn, "mmsc", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBMMSProxy") as IStrField;

                    AddAttribute(document, nodeApn, "mmsproxy", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBMMSPort") as IStrField;

                    AddAttribute(document, nodeApn, "mmsport", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBMVNOType") as IStrField;
                    AddAttribute(document, nodeApn, "mvno_type", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBMVNOMatchData") as IStrField;
                    AddAttribute(document, nodeApn, "mvno_match_data", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("TELTERABearer") as IStrField;
                    AddAttribute(document, nodeApn, "bearer", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("TELTERAServer") as IStrField;
                    AddAttribute(document, nodeApn, "server", strField == null ? string.Empty : strField.Value);
                    strField = ((INodePath)record).GetField("PBBMTU") as IStrField;
                    AddAttribute(document, nodeApn, "mtu", strField == null ? string.Empty : strField.Value);
                }
            }
            return CommonUtility.TELTERAXmlUtility.FormatXmlDocument(document);
        }

        /// <summary>
        /// Omits the attribute entirely for a null or empty value rather than writing an empty one;
        /// for example, a record with no proxy yields an apn element with no proxy attribute.
        /// </summary>
        private static void AddAttribute(XmlDocument doc, XmlElement apn, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            XmlAttribute mTU = doc.CreateAttribute(name);
            mTU.Value = value;
            apn.Attributes.Append(mTU);
        }
        #endregion

        #region Si500XML
        /// <summary>
        /// Fills the embedded ConfigurationTemplate.xml, whose leaf texts are field paths, with
        /// field values. Values come from the whole document when document is given, or from a
        /// single record, with each path trimmed to its last segment, when document is null. Nodes
        /// whose field is tiered out are removed, and so are activities whose controlling field is
        /// not true. The ConfigurationSet and its first child are given name.
        /// </summary>
        public static string ExportSi500ToXml(IBLDocument document, IRecord record, string name)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The template is reloaded on every call, so changes to one returned document never
            // carry into the next export.
            using (var reader = EmbeddedResourceManager.GetStreamReader(typeof(TELTERA_ContextForReadWriteTargetHelper).Assembly, "TELTERA.Utility.ConfigurationTemplate.xml"))
            {
                xmlDoc.LoadXml(reader.ReadToEnd());
            }

            XmlNode ConfigSet = xmlDoc.GetElementsByTagName("ConfigurationSet").Item(0);
            ConfigSet.Attributes.GetNamedItem("Name").Value = name;
            XmlNode currentDateAttrib = ConfigSet.Attributes.GetNamedItem("LastModifiedDate");
            // Local time, written as yyyy-MM-dd in invariant culture.
            currentDateAttrib.Value = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            ConfigSet.FirstChild.Attributes.GetNamedItem("Name").Value = name;          

            XmlNode deviceWideNode = xmlDoc.GetElementsByTagName("DeviceWide").Item(0);
            List<XmlNode> needRemovedDWNodes = new List<XmlNode>();
            foreach (XmlNode dwNode in deviceWideNode.ChildNodes)
            {
                IField field = null;
                // xPath is the last path segment, e.g. A/B/ModelNumber gives ModelNumber; with no
                // slash LastIndexOf returns -1 and the whole text is kept.
                string xPath = dwNode.InnerText.Substring(dwNode.InnerText.LastIndexOf("/", StringComparison.Ordinal) + 1);
                switch (xPath)
                {
                    case "ModelNumber":
                        // With neither document nor record, the ModelNumber node keeps its
                        // template path text.
                        if (document != null)
                        {
                            field = GetIField(document, record, dwNode.InnerText);
                            dwNode.InnerText = GetIFieldValue(field);
                        }
                        else if (record != null)//For pre-config, feature item does not have such field.
                        {
                            dwNode.InnerText = @"Unspecified";
                        }
                        break;
                    case "ProductIdentifier":
                        // ProductIdentifier is always the literal Si500 and is never read from a
                        // field.
                        dwNode.InnerText = @"Si500";
                        break;
                    default:
                        // Other device-wide entries are looked up by full path. Removal is
                        // deferred to the list below because removing children while enumerating
                        // ChildNodes would disturb the loop.
                        field = GetIField(document, record, dwNode.InnerText);
                        if (field.TieredOut)//For Emergency and NewAppsCategory's (MapCategory) mapped field
                        {
                            needRemovedDWNodes.Add(dwNode);
                        }
                        else
                        {
                            dwNode.InnerText = GetIFieldValue(field);
                        }
                        break;
                }
            }
            foreach (var node in needRemovedDWNodes)//For Emergency and new app status
            {
                deviceWideNode.RemoveChild(node);
            }

            // Buttons is two levels deep: each button element's children hold the field paths.
            foreach (XmlNode buttonsNode in xmlDoc.GetElementsByTagName("Buttons").Item(0).ChildNodes)
            {
                foreach (XmlNode buttonNode in buttonsNode.ChildNodes)
                {
                    IField field = GetIField(document, record, buttonNode.InnerText);
                    buttonNode.InnerText = GetIFieldValue(field);
                }
            }

            foreach (XmlNode videoNode in xmlDoc.GetElementsByTagName("Video").Item(0).ChildNodes)
            {
                IField field = GetIField(document, record, videoNode.InnerText);
                videoNode.InnerText = GetIFieldValue(field);
            }

            foreach (XmlNode photoNode in xmlDoc.GetElementsByTagName("Photo").Item(0).ChildNodes)
            {
                IField field = GetIField(document, record, photoNode.InnerText);
                photoNode.InnerText = GetIFieldValue(field);
            }

            XmlNode activitiesNode = xmlDoc.GetElementsByTagName("Activities").Item(0);
            List<XmlNode> needRemovedActNodes = new List<XmlNode>();//For Private Call, MCS and Telephony KeyPad status
            foreach (XmlNode activityNode in activitiesNode.ChildNodes)
            {
                // The activity's visible attribute, not its text, names the controlling field.
                var visibleValue = activityNode.Attributes.GetNamedItem("visible").Value;
                var field = GetIField(document, record, visibleValue);
                if (field.TieredOut)//For Private Call, MCS and Telephony KeyPad status
                {
                    needRemovedActNodes.Add(activityNode);
                    continue;
                }
                var value = GetIFieldValue(field);
                // An activity stays only when its field value parses as true; null, empty or false
                // removes it, and survivors lose the visible attribute. bool.Parse throws on any
                // other text.
                if (!(!string.IsNullOrEmpty(value) && bool.Parse(value)))//For MCS record 
                {
                    needRemovedActNodes.Add(activityNode);
                    continue;
                }
                activityNode.Attributes.Remove(activityNode.Attributes["visible"]);
            }
            foreach (var node in needRemovedActNodes)
            {
                activitiesNode.RemoveChild(node);
            }

            return CommonUtility.TELTERAXmlUtility.FormatXmlDocument(xmlDoc);
        }

        /// <summary>
        /// document takes precedence over record, and with both null the result is null. For a
        /// record, a path such as A/B/C is looked up as C.
        /// </summary>
        private static IField GetIField(IBLDocument document, IRecord record, string path)
        {
            IField field = null;
            if (document != null)
            {
                field = ((INodePath)document.Root).GetField(path);
            }
            else if (record != null)//For preconfig
            {
                path = path.Substring(path.LastIndexOf("/", StringComparison.Ordinal) + 1);
                field = ((INodePath)record).GetField(path);
            }
            return field;
        }

        /// <summary>
        /// Converts by field kind: booleans to lowercase true or false, list fields through the
        /// Definitions string array at the selected choice's key, strings as they are, and integers
        /// in invariant culture. Any other kind, or a null field, yields null.
        /// </summary>
        private static string GetIFieldValue(IField field)
        {
            if (field is IBoolField)
            {
                return (field as IBoolField).Value ? "true" : "false";
            }
            else if (field is IListField)
            {
                FieldInfo fieldInfo = typeof(Definitions).GetField((field as IField).Name);
                int key = ((field as IListField).ValueChoiceMap.First(m => m.Value.Name == (field as IListField).Value).Key);
                string[] values = (string[])(fieldInfo.GetValue(null));

                return values[key];
            }
            else if (field is IStrField)
            {
                return (field as IStrField).Value;
            }
            else if (field is IIntegerField)
            {
                return (field as IIntegerField).Value.ToString(CultureInfo.InvariantCulture);
            }

            return null;
        }

        /// <summary>
        /// Reverse of ExportSi500ToXml. The file is deserialized into ConfigurationSet, and the
        /// embedded template is deserialized with the same serializer to recover each property's
        /// field path. Each non-null value from the file is written to the record field named by
        /// that path's last segment. Any failure is rethrown as a plain Invalid xml format
        /// exception without the original as inner exception.
        /// </summary>
        public static void ImportSi500FromXml(string file, IRecord record)
        {
            try
            {
                XmlSerializer serializerToModel = new XmlSerializer(typeof(ConfigurationSet));
                var xmlModel = new ConfigurationSet();
                using (StreamReader readerForModel = new StreamReader(file))
                {
                    // DTD processing is prohibited, and CanDeserialize checks that the reader is
                    // positioned on an element this serializer accepts before Deserialize runs.
                    XmlReader xmlReaderForModel = new XmlTextReader(readerForModel) { DtdProcessing = DtdProcessing.Prohibit };
                    if (!serializerToModel.CanDeserialize(xmlReaderForModel))
                    {
                        readerForModel.Close();
                        throw new Exception("Invalid format");
                    }
                    xmlModel = (ConfigurationSet)serializerToModel.Deserialize(xmlReaderForModel);
                    xmlReaderForModel.Close();
                }

                var xmlTemplate = new ConfigurationSet();
                using (var readerForXMLTemplate = EmbeddedResourceManager.GetStreamReader(typeof(TELTERA_ContextForReadWriteTargetHelper).Assembly, "TELTERA.Utility.ConfigurationTemplate.xml"))
                {
                    xmlTemplate = (ConfigurationSet)serializerToModel.Deserialize(readerForXMLTemplate);
                }
                // Without the HKP_MCS_Applications license, the three application status fields
                // listed below are set to false whatever the file says.
                var isMCSEnabled = ModelTieringApp.CurAppLicenses.Contains("HKP_MCS_Applications");
                var applicationStatusFieldNames = new List<string>
                        {
                            "StatusApplication",
                            "PrivateCallTelephonyKeypad",
                            "MCS"
                        };
                foreach (var deviceWide in typeof(DeviceWide).GetProperties())
                {
                    var si500XpathFromTemplate = (string)xmlTemplate.Configuration.DeviceWide.GetType().GetProperty(deviceWide.Name).GetValue(xmlTemplate.Configuration.DeviceWide, null);
                    IField field = ((INodePath)record).GetField(si500XpathFromTemplate.Substring(si500XpathFromTemplate.LastIndexOf("/", StringComparison.Ordinal) + 1));
                    // Device-wide properties whose field is not on the record are skipped.
                    if (field != null)
                    {
                        string value = !isMCSEnabled && applicationStatusFieldNames.Contains(field.Name) ? "false" : (string)typeof(DeviceWide).GetProperty(deviceWide.Name).GetValue(xmlModel.Configuration.DeviceWide, null);
                        if (value != null)
                        {
                            SetIFieldValue(record, field, value);
                        }                       
                    }
                }
                // Every Button property is visited for every button property of Buttons, pairing
                // template path and file value by the same property names.
                foreach (var button in typeof(Buttons).GetProperties())
                {
                    foreach (var btn in typeof(Button).GetProperties())
                    {
                        var btnTemplate = (Button)xmlTemplate.Configuration.Buttons.GetType().GetProperty(button.Name).GetValue(xmlTemplate.Configuration.Buttons, null);
                        var xpathForField = (string)typeof(Button).GetProperty(btn.Name).GetValue(btnTemplate, null);

                        var btnSet = (Button)typeof(Buttons).GetProperty(button.Name).GetValue(xmlModel.Configuration.Buttons, null);
                        IField field = ((INodePath)record).GetField(xpathForField.Substring(xpathForField.LastIndexOf("/", StringComparison.Ordinal) + 1));
                        var value = (string)btnSet.GetType().GetProperty(btn.Name).GetValue(btnSet, null);
                        if (value != null)
                        {
                            SetIFieldValue(record, field, value);
                        }                       
                    }
                }

                foreach (var video in typeof(Video).GetProperties())
                {
                    var si500XpathFromTemplate = (string)xmlTemplate.Configuration.Video.GetType().GetProperty(video.Name).GetValue(xmlTemplate.Configuration.Video, null);
                    IField field = ((INodePath)record).GetField(si500XpathFromTemplate.Substring(si500XpathFromTemplate.LastIndexOf("/", StringComparison.Ordinal) + 1));
                    var value = (string)typeof(Video).GetProperty(video.Name).GetValue(xmlModel.Configuration.Video, null);
                    if (value != null)
                    {
                        SetIFieldValue(record, field, value);
                    } 
                }

                foreach (var photo in typeof(Photo).GetProperties())
                {
                    var si500XpathFromTemplate = (string)xmlTemplate.Configuration.Photo.GetType().GetProperty(photo.Name).GetValue(xmlTemplate.Configuration.Photo, null);
                    IField field = ((INodePath)record).GetField(si500XpathFromTemplate.Substring(si500XpathFromTemplate.LastIndexOf("/", StringComparison.Ordinal) + 1));
                    var value = (string)typeof(Photo).GetProperty(photo.Name).GetValue(xmlModel.Configuration.Photo, null);
                    if (value != null)
                    {
                        SetIFieldValue(record, field, value);
                    } 
                }

                // A file with no activities clears the record's Emergency flag; otherwise
                // Emergency keeps its current value.
                if (xmlModel.Configuration.Activities.Count == 0)
                {
                    (((INodePath)record).GetField("Emergency") as IBoolField).Value = false;
                }
            }
            catch
            {
                throw new Exception("Invalid xml format");
            }
        }

        /// <summary>
        /// Inverse of GetIFieldValue: parses the string back by field kind, with booleans through
        /// Boolean.Parse and integers in invariant culture.
        /// </summary>
        private static void SetIFieldValue(IRecord record, IField field, string value)
        {
            if (field is IStrField)
            {
                (field as IStrField).Value = value;
            }
            else if (field is IBoolField)
            {
                (field as IBoolField).Value = Boolean.Parse(value);
            }
            else if (field is IIntegerField)
            {
                (field as IIntegerField).Value = Int32.Parse(value, CultureInfo.InvariantCulture);
            }
            else if (field is IListField)
            {
                // A list value is found by its position in the Definitions array, and the choice
                // with that key in ValueChoiceMap is selected. Example: a value at position 1
                // selects ValueChoiceMap[1].
                int index = ((typeof(Definitions).GetField((field as IField).Name).GetValue(null)) as string[]).ToList().IndexOf(value);
                (field as IListField).Value = (field as IListField).ValueChoiceMap[index].Value.Name;
                // PairedRadioConnectionType also sets companion selectable flags. Bluetooth sets
                // Bluetooth on and Wired off, Wired sets Wired on, and None sets Standalone on and
                // Wired off; flags not named keep their values.
                if (field.Name == "PairedRadioConnectionType")
                {
                    if ((field as IListField).Value == PairedRadioConnectionType_Lov.ID_BLUETOOTH.Key)
                    {
                        (((INodePath)record).GetField("PairedRadioConnectionTypeBluetoothSelectable") as IBoolField).Value = true;
                        (((INodePath)record).GetField("PairedRadioConnectionTypeWiredSelectable") as IBoolField).Value = false;
                    }
                    else if((field as IListField).Value == PairedRadioConnectionType_Lov.ID_Wired.Key)
                    {
                        (((INodePath)record).GetField("PairedRadioConnectionTypeWiredSelectable") as IBoolField).Value = true;
                    }
                    else if((field as IListField).Value == PairedRadioConnectionType_Lov.ID_None.Key)
                    {
                        (((INodePath)record).GetField("PairedRadioConnectionTypeStandaloneSelectable") as IBoolField).Value = true;
                        (((INodePath)record).GetField("PairedRadioConnectionTypeWiredSelectable") as IBoolField).Value = false;
                    }
                }
            }
        }
        #endregion

        #region SimpleTouchXML ShortcutFavorites
        /// <summary>
        /// Groups the ShortcutList child records into rows by their Y value and orders each row by
        /// X. The result is serialized as a Dashboard with one panel and one app widget through
        /// SimpleTouchSerializer, and the file content is returned as a string.
        /// </summary>
        public static string ExportSimpleTouchToXml(IRecord record)
        {
            IRecSet shortcutSet = ((INode)record).GetChild("ShortcutList") as IRecSet;
            Dashboard dashboard = new Dashboard();
            DashboardPanel dashboardPanel = new DashboardPanel();
            Appwidget appWidget = new Appwidget();
            List<ShortcutsIO> shortcutsIOList = new List<ShortcutsIO>();
            #region data format initail operation
            // Object graph: one Dashboard, whose single DashboardPanel holds an appwidget array of
            // length one containing the single Appwidget.
            dashboard.dashboardpanel = dashboardPanel;// One element, Type DashboardPanel
            dashboardPanel.appwidget = new Appwidget[1];    // One dashboard contain one Appwdiget
            dashboardPanel.appwidget[0] = appWidget;
            #endregion

            #region Set shortcut applink into 'xml' file stream 
            //to confirm there are no extral shortcut number in shortcutSet
            int shortcutSetCount = ((INode)shortcutSet).Children.Count();

            // Rows are scanned for Y from 0 to the child count minus one, and empty rows are
            // skipped, so rows are packed without gaps. Example: three records at (Y0,X1), (Y0,X0)
            // and (Y2,X0) give rows [X0,X1] and [X0]. A record with negative Y, or Y at or above
            // the child count, is not exported.
            for (int countIndex = 0; countIndex < shortcutSetCount; countIndex++)
            {
                var shortcutItemSetTemp = ((INode)shortcutSet).Children
                    .Where(m => (((INodePath)m).GetField("Y") as IIntegerField).Value == countIndex)
                    .OrderBy(p => (((INodePath)p).GetField("X") as IIntegerField).Value)
                    .ToList();

                // Empty shortcuts should not be added
                if (shortcutItemSetTemp.Count > 0)
                {
                    // Create one shortcutsIO element per row, its applinks ordered by X
                    ShortcutsIO shortcutsIO = new ShortcutsIO();
                    shortcutsIO.Applinks = new Applink[shortcutItemSetTemp.Count];
                    for (int applinkIndex = 0; applinkIndex < shortcutItemSetTemp.Count; applinkIndex++)
                    {
                        shortcutsIO.Applinks[applinkIndex] = new Applink();
                        // className and packageName come from the record's ClassName and
                        // PackageName string fields, one Applink per record in X order.
                        shortcutsIO.Applinks[applinkIndex].className = (((INodePath)shortcutItemSetTemp[applinkIndex]).GetField("ClassName") as IStrField).Value;
                        shortcutsIO.Applinks[applinkIndex].packageName = (((INodePath)shortcutItemSetTemp[applinkIndex]).GetField("PackageName") as IStrField).Value;
                    }
                    shortcutsIOList.Add(shortcutsIO);
                }
            }
            // With no rows, shortcutsIO stays unset on the panel.
            if (shortcutsIOList.Count > 0)
            {
                dashboardPanel.shortcutsIO = new ShortcutsIO[shortcutsIOList.Count];
                for (int shortcutsIOCount = 0; shortcutsIOCount < shortcutsIOList.Count; shortcutsIOCount++)
                {
                    dashboardPanel.shortcutsIO[shortcutsIOCount] = shortcutsIOList[shortcutsIOCount];
                }
            }
            SimpleTouchSerializer simpleTouch = new SimpleTouchSerializer();

            #region compute simpletouch content
            //Step Operation One: create a temporary folder on OS temporary path and compute childFolderPath, 
            //further generate temporary file path.
            //Step Operation Two: serialize simpletouch file at the temporary file path i.e. tempFilePath. 
            //Step Operation Three: Read serialize content into string stream by system method File.ReadAllText(),
            //Step Operation Four: Delete temporary folder and clean environment
            string tempFolder = Path.GetTempPath();
            // A freshly GUID-named folder and file keep concurrent exports from sharing a path;
            // the whole folder is deleted after the content is read.
            string childFolderName = Guid.NewGuid().ToString();
            string childFolderPath = Path.Combine(tempFolder, childFolderName);
            string tempFilePath = Path.Combine(childFolderPath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(childFolderPath);
            simpleTouch.Serialize(dashboard, tempFilePath);

            // The serialized file is read back as UTF-8 into the returned string before the folder
            // is removed.
            string xmlContent = File.ReadAllText(tempFilePath, Encoding.UTF8);

            //Delete temporary storage container
            if (Directory.Exists(childFolderPath))
            {
                Directory.Delete(childFolderPath, true);
            }
            #endregion
            return xmlContent;
            #endregion
        }

        #endregion
    }
}
