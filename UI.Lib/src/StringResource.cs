namespace UI.Lib
{
    /// <summary>
    /// The texts of the client's windows.
    /// </summary>
    public static class StringResource
    {
        public static string InitializeWindown_Title_Summary
        {
            get { return "Summary"; }
        }
    }
}
