namespace BL.Compile.Interface
{
    /// <summary>
    /// For Label Tool only. Set in the relationship function
    /// </summary>
    public class FieldStatus
    {
        ///<summary>
        /// Exist is for Label Tool only. Set in the relationship function,
        /// If Exist is ture, indicate that the field has corresponding CPTable entry;
        /// otherwise,the field in the UI layer will display 'N\A'
        ///</summary>
        public bool Exist { get; set; }

        ///<summary>
        /// MustExist is for Label Tool only. Set in the relationship function,
        /// If MustExist is ture, indicate that Radio must has corresponding CPBlockType;
        /// otherwise, Recset in BL layer may be null, so exception may be happened, 
        /// then the field in the UI layer will display 'N\A'
        ///</summary>
        public bool MustExist { get; set; }
        /// <summary>
        /// For dynamically adjust partition, we need to know whether the field is in first partition or not
        /// </summary>
        public PartitionType PartType { get; set; }
    }
}
