namespace MelbeTia
{
	/// <summary>
	/// Summary description for TMEXAPIErrors.
	/// </summary>
	internal class TMEXAPIErrors
	{
	}
}
