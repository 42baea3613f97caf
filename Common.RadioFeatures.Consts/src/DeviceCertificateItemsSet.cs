/*
 * String keys for the items of a device certificate entry, each prefixed DCI_ and written in
 * capitals without spaces. Because they are const, each value is copied into any calling assembly
 * when that code is compiled. Changing a string here therefore takes effect in those callers only
 * after they are rebuilt.
 */
using System;

namespace Common.RadioFeatures.Consts
{
    [Serializable]
    public sealed class DeviceCertificateItemsSet
    {
        public const string GUID = "DCI_GUID";
        public const string CertificateName = "DCI_CERTIFICATEFRIENDLYNAME";
        public const string CAIdentifier = "DCI_CAIDENTIFIER";
        public const string UrlSCEP = "DCI_FULLURLOFSCEP";
        public const string ChallengePassword = "DCI_CHALLENGEPASSWORD";
        public const string CountryName = "DCI_COUNTRYNAME";
        public const string State = "DCI_STATE";
        public const string Locality = "DCI_LOCALITY";
        public const string Organization = "DCI_ORGANIZATION";
        public const string OrganizationUnit = "DCI_ORGANIZATIONUNIT";
        public const string CommonName = "DCI_COMMONNAME";
        public const string EmailAddress = "DCI_EMAILADDRESS";
        public const string SignatureHashAlgorithm = "DCI_SIGNATUREHASHALGORITHM";
        public const string RSAKeySize = "DCI_RSAKEYSIZE";
        public const string ReNewStrategy = "DCI_RENEWSTRATEGY";
        public const string ReNewalPeriod = "DCI_RENEWALPERIOD";
        public const string FingerPrint = "DCI_FINGERPRINT";
    }
}
