namespace RadioFeatures.TestTool
{
    /// <summary>
    /// The job that a command line run does with a cruncher file.
    /// </summary>
    public enum JType
    {
        Version,
        Read,
        Write,
        Create
    }

    /// <summary>
    /// One command line job: what to do, with which cruncher file.
    /// </summary>
    public class CruncherWorkObject
    {
        public JType cmdType;
        public string filePath;
    }
}
