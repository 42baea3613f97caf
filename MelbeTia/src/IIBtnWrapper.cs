using System;

namespace MelbeTia
{
    /// <summary>
    /// This is the BraveTo interface.
    /// It defines an interface that may be utilized to create a wrapper for the <see cref="MelbeTia.TMEXAPI_32">TMEX</see> 
    /// DLL for CLR compliant languages.
    /// </summary>
    public interface IIBtnWrapper
    {
        // TMEX SESSION CLASS
        #region session methods

        /// <summary>
        /// Start exclusive session with 1-Wire driver.
        /// Wraps the TMEX-DLL-API " ibfs32.dll ".
        /// </summary>
        /// <param name="options">Options : 0 or 1 = TMEX_SESSION_INFINITE or 2 TMEX_SESSION_RSRC_RELEASE</param>
        void OpenButton(int options);

        /// <summary>
        /// Start exclusive session with 2nd version of 1-Wire driver to talk to a Finance cluster module battery device.
        /// Wraps the TMEX-DLL-API " ibfs32.dll ".
        /// </summary>
        /// <param name="options">Options : 0 or 1 = TMEX_SESSION_INFINITE or 2 TMEX_SESSION_RSRC_RELEASE</param>
        void OpenNonTorlalioBtn(int options);

        /// <summary>
        /// End the exclusive session with 1-Wire driver. Releases resources.
        /// Wraps the TMEX-DLL-API " ibfs32.dll ".
        /// </summary>
        void CloseButton();

        #endregion

        // TMEX FILE CLASS
        #region file methods

        /// <summary>
        /// This function is used to create a file of THE specified size on the button.
        /// </summary>
        /// <param name="fileName">Name of the file to be created.</param>
        /// <param name="pMaxBytes">Maximum number of bytes available to create the file; based on available free space on the button.</param>
        void CreateFile(string fileName, out short pMaxBytes);

        /// <summary>
        /// This function Deletes the specified file from the button.
        /// </summary>
        /// <param name="fileName">Name of the file to be deleted.</param>
        void DeleteFile(string fileName);

        /// <summary>
        /// This function determines if a specified file name exists on the button.
        /// </summary>
        /// <param name="fileName">Name of the file to be verified.</param>
        /// <returns>TRUE if file exists OR FALSE if does not exist.</returns>
        bool DoesFileExist(string fileName);

        /// <summary>
        /// This function is used to retrieve the button's ROM serial number.
        /// </summary>
        byte[] GetROMSerialNum();

        /// <summary>
        /// This function is used to retrieve the button's ROM serial number as String.
        /// </summary>
        string GetROMSerialNumString();

        /// <summary>
        /// This function is used to obtain the file size for the specified file.
        /// </summary>
        /// <param name="fileName">Name of the file to query.</param>
        /// <param name="pFileSz">Pointer to the variable to store the file size in. The maximum file size is 255 bytes.</param>
        void GetFileSize(string fileName, ref short pFileSz);

        /// <summary>
        /// This function is used to obtain the maximum size of a file that can be created given free space remaining.
        /// </summary>
        /// <param name="fileName">File to search for; pass NULL to find new file space.</param>
        /// <param name="pMaxBytes">Pointer to variable to hold maximum available bytes for file space.</param>
        void GetMaxFileSpace(string fileName, out short pMaxBytes);

        /// <summary>
        /// This function is used to read file data from the button.
        /// </summary>
        /// <param name="fileName">Name of the file to read.</param>
        /// <param name="pNumBytes">Bytes to read and pointer to the location to store the actual number of bytes read.</param>
        /// <param name="pFileData">Pointer to the location to store the data read.</param>
        void ReadFile(string fileName, ref short pNumBytes, out byte[] pFileData);

        /// <summary>
        /// This function is used to write file data to the button.
        /// </summary>
        /// <param name="fileName">Name of the file to write to.</param>
        /// <param name="numDataBytes">Number of bytes to write to the file.</param>
        /// <param name="pFileData">Pointer to the data buffer to write to the file.</param>
        void WriteFile(string fileName, short numDataBytes, byte[] pFileData);

        #endregion

        // TMEX RTC CLASS
        #region RTC Methods

        /// <summary>
        /// This function is used to get the button's days left.
        /// </summary>
        void GetNumDaysLeft(ref short pDaysLeft);

        /// <summary>
        /// This function is used to read the button's file data at a specific page.
        /// </summary>
        /// <param name="fileName">Name of the file to read.</param>
        /// <param name="pNumBytes">Pointer to variable to store number of bytes to read and return the amount actually read.</param>
        /// <param name="nStartPage">Page number to start the read process from.</param>
        /// <param name="pFileData">Pointer to the location for file data read.</param>
        void ReadFileAtPage(string fileName, ref short pNumBytes, ref short nStartPage, out byte[] pFileData);

        /// <summary>
        /// This function is used to read the data at memory location.
        /// </summary>
        /// <param name="addrLSB">LSB of the address to read from.</param>
        /// <param name="addrMSB">MSB of the address to read from.</param>
        /// <param name="numBytesRequested">Number of bytes requested to read.</param>
        /// <param name="data">Pointer to the location for file data read.</param>
        void ReadMemoryData(byte addrLSB, byte addrMSB, short numBytesRequested, byte[] data);

        int GetWCC(uint pageNo);

        #endregion
    }

}
