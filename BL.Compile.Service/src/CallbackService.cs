/*
 * Handles callbacks from the compile layer for one product family: it answers which layout
 * versions are supported and resolves which FPS options are enabled. Version data is looked up
 * once in the constructor and cached in fields, so the instance methods ignore their product
 * family argument. To find enabled options, each FPS field value is unpacked from the PBA through
 * a compile executor, which gets this service back as its callback. The collected values are then
 * handed to the family's MVO handler. Unexpected exceptions are wrapped as CommonException with
 * UnknownException, and CommonExceptions pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using BL.Constructor.Service;
using BL.Utility;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Compile.Service
{
    internal class CallbackService : ICallbackService
    {
        /// <summary>
        /// Versions resolved once for the constructor's product family and shared by every version
        /// check on this instance.
        /// </summary>
        IList<BLVersion> supportedVersions;
        string minimalSupportedVersion = string.Empty;
        string latestSupportedVersion = string.Empty;

        public CallbackService(ProductFamily productFamily)
        {
            minimalSupportedVersion = CompileServiceHelper.GetMinimalSupportedVersion(productFamily);
            latestSupportedVersion = CompileServiceHelper.GetLatestSupportedVersion(productFamily);
            supportedVersions = Helper.PFVersionMap.Instance.GetSupportedVersions(productFamily);
        }

        /// <summary>
        /// The productFamily argument is not used; the check runs against the list cached at
        /// construction.
        /// </summary>
        public bool IsSupportedCPVersion(ProductFamily productFamily, string cpV)
        {
            return IsSupportedCPVersion(supportedVersions, cpV);
        }

        /// <summary>
        /// cpV is parsed once per entry, so an empty list returns false without parsing it. A
        /// malformed cpV only fails when at least one entry exists, and it then surfaces as a
        /// CommonException.
        /// </summary>
        public static bool IsSupportedCPVersion(IList<BLVersion> supportedVersionList, string cpV)
        {
            try
            {
                foreach (var x in supportedVersionList)
                {
                    var v = new BLVersion(cpV);
                    if (VersionHelper.IsEqual(x, v))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.UnknownException, e);
            }
        }

        /// <summary>
        /// Returns the value cached at construction whatever family is passed; the same holds for
        /// GetLatestSupportedVersion.
        /// </summary>
        public string GetMinimalSupportedVersion(ProductFamily productFamily)
        {
            return minimalSupportedVersion;
        }

        public string GetLatestSupportedVersion(ProductFamily productFamily)
        {
            return latestSupportedVersion;
        }

        public List<HOption> GetFPSEnabledOptions(ProductFamily productFamily, MVOEntry mvoEntry, PbaObject pba, string securePartVer, DeviceInfo devInfo)
        {
            try
            {
                PACType pt = productFamily.Convert();
                BLVersion fileVersion = new BLVersion(securePartVer);
                var FPSFieldsName = MVOHandlerFactory.Instance(pt).GetFPSFieldsName(mvoEntry, fileVersion);
                // Maps each FPS field name to its raw string value. A repeated field name would
                // make Add throw, and that error is rethrown as UnknownException.
                var oldFPSMapping = new Dictionary<string, string>();
                foreach (var fpsField in FPSFieldsName)
                {
                    var lstFieldValue = ExtractFieldValueFromPBA(productFamily, pba, fpsField, devInfo);
                    if(lstFieldValue != null && lstFieldValue.Count() > 0)
                    {
                        // Only the first extracted value counts. A field with no values, or with a
                        // null first value, maps to an empty string; for example, fields A and B
                        // giving [5] and [] produce {A:"5", B:""}.
                        ICPFieldData fieldValue = lstFieldValue[0];
                        string valueStr = string.Empty;
                        if (!fieldValue.IsNull)
                        {
                            valueStr = fieldValue.GetFieldValue<object>().ToString();
                        }
                        oldFPSMapping.Add(fpsField, valueStr);
                    }
                    else
                    {
                        oldFPSMapping.Add(fpsField, "");
                    }
                }                
                // Raw values must be converted to GUI form first, because the enabled options are
                // computed from that converted map.
                oldFPSMapping = MVOHandlerFactory.Instance(pt).ConvertFPSFieldsToGUIValue(mvoEntry, oldFPSMapping);
                return MVOHandlerFactory.Instance(pt).GetFPSEnabledOptions(mvoEntry, oldFPSMapping);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.UnknownException, e);
            }
        }

        /// <summary>
        /// Unpacks one field from the PBA, using the CP layout version read from that same PBA.
        /// Passing this service to the executor lets the unpacking call back into it.
        /// </summary>
        public virtual List<ICPFieldData> ExtractFieldValueFromPBA(ProductFamily productFamily, PbaObject pba, string fieldName, DeviceInfo devInfo)
        {
            try
            {
                List<ICPFieldData> value = null;
                try
                {
                    CompileContext context = new CompileContext(null, pba, CompileActivity.Unpacking, null)
                    {
                        CPLayoutVersion = CompileUtility.GetPbaCPVersion(pba),
                        ProductFamily = productFamily,
                    };

                    var executor = new CompileExecutor(context);
                    value = executor.GetFieldValueFromPBAEx(pba, fieldName, this);
                }
                catch (Exception)
                {
                    throw;
                }
                return value;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.UnknownException, e);
            }
        }
        public List<HOption> GetAvailableFeatureList(MVOEntry mvoEntry, DeviceInfo devInfo)
        {
            return MVOHandlerFactory.Instance(mvoEntry.Productfamily.Convert()).GetAvailableFeatureList(mvoEntry, devInfo);
        }

        /// <summary>
        /// Resolves the compile manager through the RF handler service registered for the given
        /// product family.
        /// </summary>
        private RFHooks.CompileManager GetCompileManager(ProductFamily productFamily)
        {
            return Definitions.RFHandler.RFHandlerServiceFactory.Instance.GetRFHandlerService(productFamily).GetCompileManager();
        }
    }
}
