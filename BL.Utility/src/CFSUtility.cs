using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.EntityModel;

namespace CommonUtility
{
    /// <summary>
    /// The CFS licence document of a broadband radio: the features it holds a licence for, under the LICENSES element
    /// (one child a feature, named by its feature code, holding its licence state).
    /// </summary>
    public static class CFSUtility
    {
        private const string CFSTag = "CFS";

        #region public method
        /// <summary>
        /// The CFS document of a radio that holds the licences read from it: each licensed feature enabled.
        /// </summary>
        public static string GenerateCFS(PacIdentifier pacIdentifier, string productIdentifier, string modelNumber,
            IEnumerable<string> licenses, CFSSigningFormat signingFormat, int applyCategory)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement(CFSTag);
            root.SetAttribute("PacIdentifier", pacIdentifier.ToString());
            root.SetAttribute("ProductIdentifier", productIdentifier ?? string.Empty);
            root.SetAttribute("ModelNumber", modelNumber ?? string.Empty);
            root.SetAttribute("SigningFormat", signingFormat.ToString());
            root.SetAttribute("ApplyCategory", applyCategory.ToString(CultureInfo.InvariantCulture));
            document.AppendChild(root);

            XmlElement licensesNode = document.CreateElement(LicenseTags.LICENSES);
            root.AppendChild(licensesNode);
            if (licenses != null)
            {
                foreach (string license in licenses)
                {
                    XmlElement feature = document.CreateElement(XmlConvert.EncodeLocalName(license));
                    feature.InnerText = ((int)RadioFeatureConsts.LicenseEligibility.Enabled).ToString(CultureInfo.InvariantCulture);
                    licensesNode.AppendChild(feature);
                }
            }
            return document.OuterXml;
        }

        /// <summary>
        /// The features a radio of the product line can be licensed for, one request a feature code, each allowed
        /// (not yet enabled).
        /// </summary>
        public static List<RadioFeature> GetRadioFeatureRequests(PacIdentifier pacIdentifier, string productIdentifier, string modelNumber, string serialNumber)
        {
            List<RadioFeature> features = new List<RadioFeature>();
            foreach (TELTERAFeatureCode featureCode in System.Enum.GetValues(typeof(TELTERAFeatureCode)))
            {
                features.Add(new RadioFeature
                {
                    FeatureName = (int)featureCode,
                    ModelNumber = modelNumber,
                    ProductIdentifier = productIdentifier,
                    CurrentStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed,
                    WorkingStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed,
                    DisplayStatus = (int)RadioFeatureConsts.LicenseEligibility.Allowed
                });
            }
            return features;
        }
        #endregion
    }
}
