namespace BL.Utility
{
    /// <summary>
    /// The values of a field's MTF ResetToDefault (CModelTieringData.ResetToDefault): when it goes back to its
    /// default. 0 is never.
    /// </summary>
    public enum ResetDefaultType
    {
        /// <summary>Operation OpenOnly: on "reset to default".</summary>
        ResetToDefaultClicked = 1,
        /// <summary>Operation OpenAndUpgrade: also when the system makes a new file for a new model.</summary>
        NewFileToCreateNewModel = 3
    }
}
