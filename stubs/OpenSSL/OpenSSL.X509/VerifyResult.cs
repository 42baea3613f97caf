// Stand-in for the outside library's OpenSSL.X509.VerifyResult: the OpenSSL certificate verify codes that the
// validation handlers of 044 test.
namespace OpenSSL.X509
{
    /// <summary>
    /// Defines only part of OpenSSL's verify codes; the OpenSSL library has many more.
    /// </summary>
    public enum VerifyResult
    {
        X509_V_OK = 0,
        X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT = 2,
        X509_V_ERR_CERT_NOT_YET_VALID = 9,
        X509_V_ERR_CERT_HAS_EXPIRED = 10,
        X509_V_ERR_CRL_NOT_YET_VALID = 11,
        X509_V_ERR_CRL_HAS_EXPIRED = 12,
        X509_V_ERR_ERROR_IN_CERT_NOT_BEFORE_FIELD = 13,
        X509_V_ERR_ERROR_IN_CERT_NOT_AFTER_FIELD = 14,
        X509_V_ERR_ERROR_IN_CRL_LAST_UPDATE_FIELD = 15,
        X509_V_ERR_ERROR_IN_CRL_NEXT_UPDATE_FIELD = 16,
        X509_V_ERR_OUT_OF_MEM = 17,
        X509_V_ERR_DEPTH_ZERO_SELF_SIGNED_CERT = 18,
        X509_V_ERR_SELF_SIGNED_CERT_IN_CHAIN = 19,
        X509_V_ERR_UNABLE_TO_GET_ISSUER_CERT_LOCALLY = 20,
        X509_V_ERR_UNABLE_TO_VERIFY_LEAF_SIGNATURE = 21,
        X509_V_ERR_CERT_UNTRUSTED = 27
    }
}
