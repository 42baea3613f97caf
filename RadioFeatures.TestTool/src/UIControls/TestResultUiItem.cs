namespace RadioFeatures.TestTool.UIControls
{
    /// <summary>
    /// One row of the constraint test window: a case and how its last run ended.
    /// </summary>
    public class TestResultUiItem
    {
        public string CaseName { get; set; }

        public string CasePath { get; set; }

        public bool Passed { get; set; }

        public string Message { get; set; }
    }
}
