/*
 * Opens one button per call: any earlier btnCommon is closed, which also resets portNum to 1, and
 * a new one is built with the current port type and InitMicroLan(options, 4). MAPF is then
 * validated unless opening for init or in non-MAPF mode, and any failure closes the button again.
 */
using System;

namespace MelbeTia
{
	public class SglBtnWrapper:IBtnWrapperBase
	{
		public SglBtnWrapper()
		{
		}

		public override void OpenButton(int options)
		{	
			try
			{
				bButtonOpened = false;
					if (this.btnCommon != null)
					{
						this.CloseButton();
					}
					btnCommon = new IBtnCommon();
					btnCommon.PortType = this.portType;
					btnCommon.InitMicroLan(options, 4);
				if (this.bOpenForInit || !this.bTorlalioBtn)
				{
					bButtonOpened = true;
				}
				else 
				{
					this.ValidateMAPF();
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
	}
}
