namespace BL.Utility.ExceptionCode
{
    /// <summary>
    /// Error codes of the BL document model.
    /// </summary>
    public enum CommonErrorCodes
    {
        ERR_CPS_GENERAL_ERROR,
        ERR_BLL_CONSTRAINTS_ERROR,
        ERR_BLL_DOC_ELEM_NOTFOUND,
        ERR_BLL_DOC_ISNULL
    }
}
