namespace BL.Utility
{
    /// <summary>
    /// What the process runs for: the product itself or one of the test tool's feature tests. Caches of
    /// metadata are kept per mode.
    /// </summary>
    public enum TestModeEnum
    {
        None,
        /// <summary>Constructor tests: the supported versions come from the metadata every time.</summary>
        Constructor,
        /// <summary>Choice lists are read again on each call.</summary>
        ControlledTestMode,
        /// <summary>The supported versions are the built-in test list.</summary>
        FakeData
    }
}
