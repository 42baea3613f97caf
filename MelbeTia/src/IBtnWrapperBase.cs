/*
 * Wraps a button reached through a TMEX session, offering named-file create, read, write and
 * delete, page-level and raw memory access, timer queries and initialization on top of the
 * btnCommon helper. A subclass must create btnCommon and set bButtonOpened first; most operations
 * throw "[D1]" otherwise. The file and memory operations then refresh hSession with
 * GetSessionHandle and run DoTMSetup, and for named files they turn the name into a file entry
 * with LoadFileName before calling the matching helper method. TMEXException failures are
 * rewrapped with the original as InnerException, and the MAPF entry with extension byte 0 is
 * refused for writes and deletes.
 */
using System;

namespace MelbeTia
{
	public abstract class IBtnWrapperBase: IIBtnWrapper 
	{
		/// <summary>
		/// Session handle shared by every operation; refreshed through btnCommon.GetSessionHandle
		/// before use, treated as live only when above 0, and ended by CloseButton or the
		/// finalizer.
		/// </summary>
		protected int hSession;
		/// <summary>
		/// Port settings exposed through PortNumber and PortType; the constructor sets 1 and 2, and
		/// CloseButton puts portNum back to 1 but leaves portType as it is.
		/// </summary>
		protected short portNum;
		protected short portType;

		protected short maxRetryCnt;
		/// <summary>
		/// Set by the subclasses' open or create step and cleared by CloseButton; while it is
		/// false, most operations throw "[D1] OpenButton not called".
		/// </summary>
		protected bool	bButtonOpened;
		/// <summary>
		/// True means opening must pass ValidateMAPF; OpenNonTorlalioBtn and the second InitButton
		/// code set it to false, which makes the subclasses skip that check.
		/// </summary>
		protected bool bTorlalioBtn;
		/// <summary>
		/// When true, the subclasses' OpenButton skips MAPF validation; InitButton and CloseButton
		/// set it back to false.
		/// </summary>
		protected bool bOpenForInit;
		
		/// <summary>
		/// Helper that performs the session and file calls; null until a subclass creates it, and
		/// set back to null by CloseButton.
		/// </summary>
		protected IBtnCommon btnCommon;

		public IBtnWrapperBase()
		{
			portNum = 1;
			portType = 2;
			maxRetryCnt = 5;
			bTorlalioBtn = true;
			bButtonOpened = false;
			hSession = 0;
			btnCommon = null;
		}

		/// <summary>
		/// Implementations read bTorlalioBtn and bOpenForInit to decide whether to run
		/// ValidateMAPF, which is why OpenNonTorlalioBtn changes the flag before calling here.
		/// </summary>
		public abstract void OpenButton(int options);

		public void OpenNonTorlalioBtn(int options)
		{
			// Clearing the flag first stops OpenButton from validating MAPF; afterwards the
			// presence of MAPF.0 counts as an error instead of a requirement.
			bTorlalioBtn = false;
			try
			{
				this.OpenButton(options); 
				if (this.IsTorlalioBtn())
				{
					throw new Exception("Non-Pritatro iButton contains unauthorized file.");
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}			
		}

		/// <summary>
		/// Creates the file entry and reports the helper's write capacity through pMaxBytes;
		/// nothing is written, and the handle from the create is closed in the finally block.
		/// </summary>
		public void CreateFile(string fileName, out short pMaxBytes)
		{
			if (!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			short file_handle = -1;
			pMaxBytes = 0;

			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(hSession);
				byte [] fEntry = null;
				fEntry = btnCommon.LoadFileName(fileName);
				short MaxWrite = 1;
				if (fEntry != null)
				{
					btnCommon.CreateFile(hSession, out file_handle,  fEntry, out MaxWrite);
					pMaxBytes = MaxWrite;
				}			
				else 
				{
					throw new Exception("Invalid argument. File Entry information cannot be null");
				}
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton operation error: " + ex.Message, ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally 
			{
				// file_handle stays -1 unless the create produced a handle, so the close runs only
				// for a real handle, including when a later step throws.
				if (file_handle > -1)
				{
					btnCommon.CloseFile(hSession, ref file_handle);
					file_handle = -1;
				}
			}
		}

		/// <summary>
		/// Replaces the whole file: any existing entry is deleted, then recreated and written in
		/// one pass after the byte count is checked against capacity.
		/// </summary>
		public void WriteFile(string fileName, short numDataBytes, byte[] pFileData)
		{
			if(!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			//Validate pNumBytes against available mem in iButton
			byte[] pROM = this.GetROMSerialNum();
			short availableMem = 0;
			// Capacity follows the first ROM byte: 0x0C allows 7057 bytes, any other value 420.
			// For example, 500 bytes on a button whose ROM starts with 0x04 fails with "[D2]"
			// because 500 > 420.
			if (pROM[0] == 0x0c)				
			{
				availableMem = 7057;
			}
			else 
			{
				availableMem = 420;
			}
			if( (pFileData == null) || (numDataBytes < 1) || (numDataBytes > availableMem) )
			{
				throw new Exception("[D2] Invalid arg passed to WriteFile.");
			}
			//end of validation

			short file_handle = -1;

			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(hSession);
				byte [] fEntry = null;
				fEntry = btnCommon.LoadFileName(fileName);
				if (fEntry != null)
				{
					string fName = IBtnWrapperBase.GetFileName(fEntry);
					// Only the four name bytes and extension byte 4 are compared, so MAPF with any
					// other extension stays writable.
					if( ((fEntry[4] == (byte)0) 
							&& (fName == "MAPF")) 
					   )
					{
						throw new Exception("[D22] Access to MAPF.0 is restricted.");
					}
					
					// Deleting first makes the create start from an empty entry; a TMEXException
					// with ErrorCode -6 is ignored, while any other delete error aborts the write.
					try
					{
						btnCommon.DeleteFile(hSession, fEntry);
					}
					catch (TMEXException ex) 
					{
						if (ex.ErrorCode != -6)
						{
							throw new Exception("Error deleting a file: " + ex.Message);
						}
						//else move on and create the file
					}
					
					short MaxWrite = 0;
					btnCommon.CreateFile(hSession, out file_handle,  fEntry, out MaxWrite);
					// The validation above bounds numDataBytes by capacity only; the length of
					// pFileData is left to the helper.
					btnCommon.WriteFile(hSession, file_handle, pFileData, numDataBytes);
					btnCommon.CloseFile(hSession, ref file_handle);
					// Resetting the handle after the explicit close keeps the finally block from
					// closing it a second time.
					file_handle = -1;
				}			
				else 
				{
					throw new Exception("Invalid File Entry Information");
				}
			}
			catch (TMEXException ex)
			{
				throw new Exception("iButton Write Error - see InnerException for details", ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally 
			{
				if (file_handle > -1)
				{
					btnCommon.CloseFile(hSession, ref file_handle);
					file_handle = -1;
				}
			}
		}

		/// <summary>
		/// pNumBytes is both the requested maximum and whatever count the helper writes back;
		/// pFileData stays null unless the read succeeds.
		/// </summary>
		public void ReadFile(string fileName, ref short pNumBytes, out byte[] pFileData)
		{
			if(!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			pFileData = null;
			//validate pNumBytes against available mem in iButton
			byte[] pROM = this.GetROMSerialNum();
			short availableMem = 0;
            if (pROM[0] == 0x0C)
            {
                availableMem = 7057;
            }
            else
            {
                availableMem = 420;
            }

			// Zero means read up to capacity, so on a button whose ROM starts with 0x0C it becomes
			// 7057; negative values and values above capacity throw "[D2]".
			if (pNumBytes == 0)
			{
				pNumBytes = availableMem;
			}
			else if ((pNumBytes < 1) || (pNumBytes > availableMem) )
			{
				throw new Exception("[D2] ReadFile failed: Invalid parameter value in <pNumBytes>.");
			}
			//end of validation
			short file_handle = -1;
			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(hSession);
				byte [] fEntry = fEntry = btnCommon.LoadFileName(fileName);
				if (fEntry != null)
				{
					btnCommon.OpenFile(hSession, out file_handle, fEntry, false);
					btnCommon.ReadFile(hSession, file_handle, ref pNumBytes, out pFileData);
					btnCommon.CloseFile(hSession, ref file_handle);
				}			
				else 
				{
					throw new Exception("Invalid File Entry Information");
				}
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton Read Error: " + ex.Message, ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally 
			{
				if (file_handle > -1)
				{
					btnCommon.CloseFile(hSession, ref file_handle);
				}
			}
		}

		/// <summary>
		/// Writes numDataBytes from page nStartPage through the helper's entry-based WriteFile
		/// without opening a handle, and returns the helper's result.
		/// </summary>
		public bool WriteFileAtPage(string fileName, int numDataBytes, short nStartPage, byte[] pFileData)
		{
			bool writtenSuccess = false;
			byte[] pROM = this.GetROMSerialNum();
			short tempMemoryBytes = 0;

			if (pROM[0] == 0x0c)
			{
				tempMemoryBytes = 7057;
			}
			else
			{
				tempMemoryBytes = 420;
			}


			if(!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}
			
			//validate pNumBytes against available mem in iButton
			if( (pFileData == null) || (numDataBytes < 1) || (numDataBytes > (int)tempMemoryBytes) || fileName == "")
			{
				throw new Exception("[D2] ReadFile failed: Invalid parameter value in <pNumBytes>.");
			}
			//end of validation
			short file_handle = -1;
			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				// Both a nonzero handle and a true DoTMSetup are needed; otherwise writtenSuccess
				// stays false and no exception is raised.
				if (hSession != 0 && btnCommon.DoTMSetup(hSession))
				{
					byte [] fEntry = btnCommon.LoadFileName(fileName);
					if (fEntry != null)
					{
						// Checking the length first keeps GetFileName from throwing for entries
						// that are not exactly 40 bytes.
						if ((fEntry.Length == 40) && (fEntry[4] == (byte)0) && (IBtnWrapperBase.GetFileName(fEntry) == "MAPF"))
						{
							throw new Exception("[D22] Access to MAPF.0 is restricted.");
                        }

						writtenSuccess = btnCommon.WriteFile(hSession, fEntry, pFileData, numDataBytes, nStartPage);						
			        }			
					else 
					{
						throw new Exception("Invalid File Entry Information");
					}
				}
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton Read Error: " + ex.Message, ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally 
			{
				if (file_handle > -1)
				{
					btnCommon.CloseFile(hSession, ref file_handle);
				}
			}

			return writtenSuccess;
		}
		
		/// <summary>
		/// Needs only btnCommon, not bButtonOpened; without a helper it throws TMEXException, and
		/// with one the initial -1 is always replaced by GetWCCVal's result for pageNo.
		/// </summary>
		public int GetWCC(uint pageNo)
		{
			int strongAccReq = -1;
			if (btnCommon != null)
			{
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(hSession);
                strongAccReq = btnCommon.GetWCCVal(hSession, pageNo);
			}
			else
			{
				throw new TMEXException("iButton Wrapper Object is not initialized !");
			}

			return strongAccReq;
		}

		/// <summary>
		/// Passes the two address bytes, the count and the caller's buffer to the helper; when the
		/// handle is 0 or DoTMSetup fails, nothing happens and no error is raised.
		/// </summary>
		public void ReadMemoryData(byte addrLSB, byte addrMSB, short numBytesRequested, byte[] data)
		{
			if(!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				if (hSession != 0 && btnCommon.DoTMSetup(hSession))
				{
					btnCommon.ReadMemoryData(hSession, addrLSB, addrMSB, numBytesRequested, data);
				}
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton Read Error: " + ex.Message, ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// nStartPage and pNumBytes are passed by ref to the helper's entry-based ReadFile, so both
		/// may come back changed; a pNumBytes of 0 means read up to capacity, as in ReadFile.
		/// </summary>
		public void ReadFileAtPage(string fileName, ref short pNumBytes, ref short nStartPage, out byte[] pFileData)
		{
			if(!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}
			pFileData = null;
			//validate pNumBytes against available mem in iButton
			byte[] pROM = this.GetROMSerialNum();
			short availableMem = 0;
			if (pROM[0] == 0x0c)
			{
				availableMem = 7057;
			}
			else 
			{
				availableMem = 420;
			}
			if (pNumBytes == 0)
			{
				pNumBytes = availableMem;
			}
			else if ((pNumBytes < 1) || (pNumBytes > availableMem) || fileName == "")
			{
				throw new Exception("[D2] ReadFile failed: Invalid parameter value in <pNumBytes>.");
			}
			//end of validation
			short file_handle = -1;
			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				if (hSession != 0 && btnCommon.DoTMSetup(hSession))
				{
					byte [] fEntry = btnCommon.LoadFileName(fileName);
					if (fEntry != null)
					{
						btnCommon.ReadFile(hSession, fEntry, ref nStartPage, ref pNumBytes, out pFileData);
					}			
					else 
					{
						throw new Exception("Invalid File Entry Information");
					}
				}
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton Read Error: " + ex.Message, ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally 
			{
				if (file_handle > -1)
				{
					btnCommon.CloseFile(hSession, ref file_handle);
				}
			}
		}

		/// <summary>
		/// A file counts as present when OpenFile yields a handle above -1, and that handle is
		/// closed at once; helper failures surface as exceptions, not as false.
		/// </summary>
		public bool DoesFileExist(string fileName)
		{
			bool fileExists = false;
			if(!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}
			
			try
			{
				short file_handle = -1;
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(hSession);
				byte [] fEntry = btnCommon.LoadFileName(fileName);
				
				btnCommon.OpenFile(hSession, out file_handle, fEntry, true);
				if (file_handle > -1)
				{
					fileExists = true;
					btnCommon.CloseFile(hSession, ref file_handle);
				}
				else
				{
					fileExists = false;
				}
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton operation error: " + ex.Message, ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			
			return fileExists;
		}

		//bWPTimer != 0: PRESERVE; bWPTimer == 0: RAZE
		public void InitButton(byte[]version, byte[]communityCode, string userid, string password, 
			string authCode, short alarmOffset, char offsetFormat, char expirationAction, bool bWPTimer)
		{
			if (!bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}
			
			try
			{
				// With this false, the next OpenButton validates MAPF whenever bTorlalioBtn is
				// true.
				bOpenForInit = false;

				//check if user is authorized to call Initialize
				bool isInitAuthorized = false;
				// The authorization code also picks the mode: the first accepted code sets
				// bTorlalioBtn, the second clears it, and any other code ends in "Not
				// authorized."; a null authCode throws NullReferenceException here.
				if (authCode.CompareTo("<init-auth-code-1>") == 0)
				{
					this.bTorlalioBtn = true;
					isInitAuthorized = true;
				}
				else if (authCode.CompareTo("<init-auth-code-2>") == 0)
				{
					this.bTorlalioBtn = false;
					isInitAuthorized = true;
				}

				if (isInitAuthorized)
				{
					// Stays false when the timer arguments fail validation, so that case also ends
					// in the "[D2]" exception below.
					bool bargs_valid = false;
					//validate init timer params
					if (btnCommon.ValidateBtnInitTimerArgs(offsetFormat, expirationAction))
					{
						//optional - Can only validate if Pritatro Btn
						if (this.bTorlalioBtn)
						{
							bargs_valid = btnCommon.ValidateBtnInitUserArgs(version, communityCode, userid, password);
						}
						else 
						{
							bargs_valid = true; //bypass validation
						}

						if (bargs_valid)
						{						
							btnCommon.GetSessionHandle(ref hSession);
							// Do TMsetup
							btnCommon.DoTMSetup(hSession);
							// Formatting comes before the MAPF write, so the new MAPF file lands
							// on the freshly formatted button instead of being erased by it.
							btnCommon.FormatButton(hSession);
							// to be safe put dummy MAPF and then proceed with Init button
							//Write Offline MAPF
							if (this.bTorlalioBtn)
							{
								string tempPasword = "<mapf-password>";
								btnCommon.WriteMapfFile(hSession, version, communityCode, userid, password, tempPasword);
							}

							// The real-time timer is set only when the first ROM byte is 4; for
							// any other value, the timer arguments are validated but not applied.
							if (this.GetROMSerialNum()[0] == 4)
							{
								btnCommon.SetTimer(hSession, alarmOffset, TimerType.realTime, offsetFormat, expirationAction, bWPTimer);
							}
						}
					}
					if (!bargs_valid)
					{
						throw new Exception("[D2] Invalid arg passed to InitButton.");
					}
				}
				else 
				{
					throw new Exception("Not authorized.");
				}
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton Initialization Error - see InnerException for details", ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Relies on DoesFileExist, so it needs an opened button and passes on that method's
		/// exceptions.
		/// </summary>
		internal bool IsTorlalioBtn()
		{
			bool bTorlalio = false;

			try
			{
				string fName = "MAPF";
				string fExt = ".0";
				bTorlalio = this.DoesFileExist(fName + fExt);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return bTorlalio;
		}

		/// <summary>
		/// Does nothing when btnCommon is already null, so a second call has no effect; otherwise
		/// it ends a live session, drops the helper and clears the open flags.
		/// </summary>
		public void CloseButton()
		{
			if (btnCommon != null)
			{
				if (this.hSession > 0)
				{
					btnCommon.EndSession(hSession);
					// Zeroing the handle keeps the finalizer from ending the same session again.
					this.hSession = 0;
				}
				this.btnCommon = null;
				this.bButtonOpened = false;
				this.bOpenForInit = false;
				this.portNum = 1;
			}
		}
		
		public void DeleteFile(string fileName)
		{
			if (!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(hSession);
				byte[] fEntry = null;
				fEntry = btnCommon.LoadFileName(fileName);
				// A null or wrong-length entry from LoadFileName makes GetFileExtension throw
				// "Invalid File Entry information" before any delete.
				if (GetFileExtension(fEntry) == 0)
				{
					if (GetFileName(fEntry) == "MAPF")
					{
						throw new Exception("[D22] Access to MAPF.0 is restricted.");
					}
				}
				
				btnCommon.DeleteFile(hSession, fEntry);
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton Operation Error - see InnerException for details", ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Reads the real-time timer, the same one InitButton sets, and returns its count through
		/// pDaysLeft.
		/// </summary>
		public void GetNumDaysLeft(ref short pDaysLeft)
		{
			if (!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(hSession);
				btnCommon.GetNumDaysLeft(this.hSession, TimerType.realTime, ref pDaysLeft);
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton operation error - see InnerException for details", ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Needs only btnCommon, not bButtonOpened; returns the ROM the helper reads with its flag
		/// true, and the capacity checks in this class use byte 0 of it.
		/// </summary>
		public byte[] GetROMSerialNum()
		{
			byte[] serialNum = new byte[8];
			if (btnCommon != null)
			{
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(this.hSession);
				serialNum = btnCommon.GetROMSerialNum(this.hSession, true);
			}
			else
			{
				throw new TMEXException("iButton Wrapper Object is not initialized !");
			}
			return serialNum;
		}

		/// <summary>
		/// Emits two lowercase hex digits per byte from byte 7 down to byte 0, so a ROM {0x0C, ...,
		/// 0xAB} gives 16 characters starting "ab" and ending "0c"; ret starts null, and
		/// concatenating onto null yields only the appended text.
		/// </summary>
		public string GetROMSerialNumString()
		{
			string ret = null;
			try
			{
				byte[]rom = this.GetROMSerialNum();
				for(int i=7; i>=0; i--)
					ret += string.Format("{0:x2}", rom[i]);
			}
			catch(TMEXException ex)
			{
				throw ex;
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return ret;
		}

		/// <summary>
		/// Reads the ROM with the helper flag false and compares it byte by byte with the 8 bytes
		/// GetMAPFFieldData returns for arguments 6 and 8; any difference throws "[D21]", which the
		/// subclasses' OpenButton turns into a closed button.
		/// </summary>
		internal void ValidateMAPF()
		{
			btnCommon.GetSessionHandle(ref hSession);
			btnCommon.DoTMSetup(this.hSession);
			byte[] pROM = btnCommon.GetROMSerialNum(this.hSession, false);
			byte[] rom_sTAMP = new byte[8];
			btnCommon.GetMAPFFieldData(this.hSession, ref rom_sTAMP, 6, 8);
			//compare the ROM IDs
			bool match = true;
			if (pROM.Length == rom_sTAMP.Length)
			{
				for (int i=0; i < pROM.Length; i++)
				{
					if (pROM[i] != rom_sTAMP[i])
					{
						match = false; 
						break;
					}
				}
			}
			else 
			{
				match = false;
			}

			if (!match)
			{
				throw new TMEXException("[D21] iButton ROM does not match value stored in authorization file. Access denied.");
			}
		}

		/// <summary>
		/// Passes the name straight to the helper without converting it through LoadFileName.
		/// </summary>
		public void GetMaxFileSpace(string fileName, out short pMaxBytes)
		{
			pMaxBytes = 0;
			if (!bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			try
			{
				btnCommon.GetSessionHandle(ref hSession);
				btnCommon.DoTMSetup(hSession);
				btnCommon.GetMaxFileSpaceAvailable(hSession, fileName, out pMaxBytes);
			}
			catch(TMEXException ex)
			{
				throw new Exception("iButton operation error: " + ex.Message, ex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Requests a read of full capacity and keeps only the count ReadFile leaves in pFileSz;
		/// the data is discarded. For a ROM starting 0x0C, the request starts at 7057.
		/// </summary>
		public void GetFileSize(string fileName, ref short pFileSz)
		{
			if (!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			byte[] pFileData = null;
			if (this.GetROMSerialNum()[0] == 0x0c)
			{
                //G4 memory 7 KB
                pFileSz = 7057;
			}
			else
			{
                pFileSz = 420;
			}

			try
			{
                ReadFile(fileName, ref pFileSz, out pFileData);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// The entry must be exactly 40 bytes; its first four bytes become one char each, so bytes
		/// 'M','A','P','F' give "MAPF". Null or other lengths throw.
		/// </summary>
		public static string GetFileName(byte[] fentry)
		{
			System.Text.StringBuilder fname = new System.Text.StringBuilder();
			if (fentry != null && fentry.Length == 40)
			{
				for (int i = 0; i < 4; i++)
				{
					fname.Append((char)fentry[i]);
				}
			}
			else
			{
				throw new Exception("Invalid File Entry information");
			}
			return fname.ToString();
		}

		/// <summary>
		/// Byte 4 of a 40-byte entry; the 0xFF start value is always replaced, or an exception is
		/// thrown first.
		/// </summary>
		internal static byte GetFileExtension(byte[] fentry)
		{
			byte fExt = (byte) 0xFF;
			if (fentry != null && fentry.Length == 40)
			{
				fExt = fentry[4];
			}
			else
			{
				throw new Exception("Invalid File Entry information");
			}
			return fExt;
		}

		/// <summary>
		/// MultiBtnWrapper copies this into btnCommon.Port at each search, so a change affects only
		/// later searches.
		/// </summary>
		public short PortNumber
		{
			get
			{
				return portNum;
			}
			set
			{
				this.portNum = value;
			}
		}

		/// <summary>
		/// Copied into btnCommon when a helper is created and, in MultiBtnWrapper, at each search;
		/// a helper already in use keeps the older value until then.
		/// </summary>
		public short PortType
		{
			get
			{
				return portType;
			}
			set
			{
				this.portType = value;
			}
		}

		/// <summary>
		/// Ends a session still open at collection time by calling TMEXAPI directly rather than
		/// through btnCommon; because CloseButton zeroes hSession, a session it has already ended
		/// is not ended twice.
		/// </summary>
		~IBtnWrapperBase()
		{
			if (hSession > 0)
			{
				TMEXAPI.TMEndSession(this.hSession);
				this.hSession = 0;
			}
		}
	}
}
