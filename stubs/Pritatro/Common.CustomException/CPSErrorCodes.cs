// Stand-in for the outside library Pritatro.Common.CustomException: the error code enums that the parts name.

namespace Pritatro.Common.CustomException
{
    /// <summary>
    /// Codes of the messages that the BL nodes post.
    /// </summary>
    public enum CPSErrorCodes
    {
        BeyondSharedMax,
        ERR_CPS_CONS_ERROR_NO_MSG,
        EXT_PREPEND_INVISIBLE,
        INCORRECT_CONTENT,
        InvalidMaxNum,
        InvalidMinNum,
        InvalidwEMMaxNum,
        KEY_DUPLICATE_VALUES,
        KeyIsDup,
        KeyIsEmptyString,
        MandatorySetEmpty,
        MasterFieldRefSetNotAvailableRecordValue,
        MasterRefSetNotAvailableRecordValue,
        PST_SYSTEM_THEOREM_INVALID_RANGESECTION_DUPLICATE_KEY_FIELD,
        PST_SYSTEM_THEOREM_INVALID_RANGESECTION_FIELD,
        PST_SYSTEM_THEOREM_INVALID_RANGESECTION_VALUE,
        PST_SYSTEM_THEOREM_VALUE_CHOICE_MAP_NEED_INIT,
        PST_SYSTEM_THEOREM_VALUE_NOT_IN_CHOICES,
        PST_SYSTEM_THEOREM_VALUE_NOT_QUALIFIED,
        Period1RFSetErrorCodes,
        Period3Warning,
        REFER_FIELD_CANNOT_BE_TIEREDOUT,
        REFER_SET_UNAVILABLE,
        REFSET_NOT_AVAIL,
        SEMSetPoolSizeInvalid,
        StringField_EmptyKey,
        StringField_StringLength,
        UNINITIALIZED,
        ValueInvalidOfTieredOutWiDefaultDif,
        ValueInvalidOfTieredOutWiDefaultDif_NotResideCurSw
    }

    /// <summary>
    /// Codes of the errors that the parts throw.
    /// </summary>
    public enum CommonErrorCode
    {
        Success,
        AcceptPathNotCorrect,
        AccessProtectedProperty,
        AddChildFail,
        Argument,
        CALLING_SEQUENCE_ERROR,
        CallModeError,
        CanNotInvokeCallInTargetOperMode,
        DefaultNodeError,
        DocumentDisposed,
        DocumentNotInEditMode,
        EMBNODEOPERATION,
        EMErrConstraintChecking,
        EMErrElementChecking,
        ErrorCpvalue,
        ErrorInLogic,
        ErrorInProgram,
        ExceedNewRecordThres,
        FDSRemoveBLError,
        Globle_BC3005,
        Globle_BC3006,
        Globle_BC3007,
        IDALCommonConstraintInvalidSetting,
        InitializeError,
        InvalidArgumentPassedIn,
        InvalidCons,
        InvalidConsCall,
        InvalidDocMode,
        InvalidImmediateCheck,
        InvalidModeOperation,
        InvalidOperation,
        InvalidParameters,
        InvalidRecordId,
        ModIfLockByConInDifferMode,
        MulitpleThreadGetLocked,
        NestedRestrictedEdit,
        NoTopSet,
        NotAllowToSetValue,
        NotAllowedOperation,
        NotLogicalCons,
        NotSupportedDataFormat,
        NotSupportedOperation,
        SetCanNotDeleteRecords,
        SetRecordsExceedMinNum,
        UnallowChangeFieldValue,
        Unexpected,
        Unknown,
        VALIDATION_FAILED_TO_GET_RECORD,
        WrongTypeOfRecordSet,
        // the model tiering's
        FailedToApplyMVO,
        FailedToGetFPSEnabledOptions,
        FailedToGetHoption,
        FailedToGetMVOEntry,
        FailedToValidateModelnumber,
        FailtoFillMissedRecords,
        GetMethodFailed,
        // the sync algorithm's and the operations'
        ERR_NOT_SUPPORT_SYNC_DATA_TYPE,
        ERR_LOSE_RADIO_SYNC,
        GetSynDataFromRecordFailed
    }

    /// <summary>
    /// Codes of the errors of the BL document model.
    /// </summary>
    public enum CommonErrorCodes
    {
        ERR_CPS_GENERAL_ERROR,
        ERR_BLL_CONSTRAINTS_ERROR,
        ERR_BLL_DOC_ELEM_NOTFOUND,
        ERR_BLL_DOC_ISNULL
    }
}
