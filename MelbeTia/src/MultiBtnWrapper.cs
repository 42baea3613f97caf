/*
 * Adds port-wide searching to the base wrapper. CreateButton must run first: it builds a fresh
 * btnCommon with the current port type and marks the button opened, and OpenButton then only
 * decides whether MAPF must be validated. FindFirstBtn and FindBtn end any session and start a new
 * one with the current port settings, while FindNextBtn keeps the current one, so it follows
 * FindFirstBtn.
 */
using System;
using System.Diagnostics;

namespace MelbeTia
{
	public class MultiBtnWrapper: IBtnWrapperBase
	{
		public MultiBtnWrapper()
		{
		}

		public void CreateButton()
		{
			try
			{
				if (this.btnCommon != null)
				{
					// Replacing a helper goes through CloseButton, so its session is ended first.
					this.CloseButton();
				}

				btnCommon = new IBtnCommon();
				btnCommon.PortType = this.portType;
				this.bButtonOpened = true;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public override void OpenButton(int options)
		{
			try
			{
				bButtonOpened = false;
				// MAPF is skipped when opening for init or in non-MAPF mode; any failure closes
				// the button and drops btnCommon, so CreateButton is needed again.
				if (this.bOpenForInit || !this.bTorlalioBtn)
				{
					bButtonOpened = true;
				}
				else 
				{
					ValidateMAPF();
					bButtonOpened = true;
				}
			}
			catch(TMEXException ex)
			{
				this.CloseButton();
				throw new Exception("Error opening iButton " + ex.Message, ex);
			}
			catch(Exception ex)
			{
				this.CloseButton();
				throw ex;
			}
		}
		
		public bool FindFirstBtn(short family)
		{
			bool bFound = false;		
			if (!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}
			
			try
			{
				if (hSession > 0)
				{
					btnCommon.EndSession(hSession);
				}

				btnCommon.PortType = this.portType;
				btnCommon.Port = this.portNum;
				btnCommon.GetSessionHandle(ref hSession);
				bFound = btnCommon.DoTMSetup(this.hSession);
				
				if (bFound)
				{
					bFound = btnCommon.FindFirst(this.hSession, family);
				}
			}
			catch(TMEXException ex)
			{
				string msg ="FindFirst Error" + ex.Message;
				// A TMExtendedStartSession failure with ErrorCode -201 is only traced, so the
				// search returns false instead of throwing; FindBtn handles it the same way.
				if (ex.MethodCode == TMEX_API_CODE.TMEX_TMExtendedStartSession && 
						ex.ErrorCode == -201)
				{
					Trace.WriteLine(msg);
				}
				else 
				{
					throw new Exception(msg, ex);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return bFound;
		}

		public bool FindNextBtn()
		{
			bool bFound = false;
			if (!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}

			btnCommon.PortType = this.portType;
			btnCommon.Port = this.portNum;

			try
			{
				// Unlike FindFirstBtn, the existing session is not ended first.
				btnCommon.GetSessionHandle(ref hSession);
				bFound = btnCommon.DoTMSetup(this.hSession);
				
				if (bFound)
				{
					bFound = btnCommon.FindNext(this.hSession);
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
			return bFound;
		}

		public bool FindBtn(byte[] serialNum)
		{
			bool found = false;
			if (!this.bButtonOpened)
			{
				throw new Exception("[D1] OpenButton not called");
			}
			try
			{
				if (hSession > 0)
				{
					btnCommon.EndSession(hSession);
				}
				btnCommon.PortType = this.portType;
				btnCommon.Port = this.portNum;
				btnCommon.GetSessionHandle(ref hSession);
				found = btnCommon.DoTMSetup(this.hSession);
				
				if(found)
				{
					found = btnCommon.FindDevice(hSession, serialNum);
				}
			}
			catch(TMEXException ex)
			{
				string msg ="FindBtn Error" + ex.Message;
				if (ex.MethodCode == TMEX_API_CODE.TMEX_TMExtendedStartSession && 
					ex.ErrorCode == -201)
				{
					Trace.WriteLine(msg);
				}
				else 
				{
					throw new Exception(msg, ex);
				}	
			}
			catch(Exception ex)
			{
				throw ex;
			}

			return found;
		}
	}
}
