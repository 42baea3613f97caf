using System;

using System.Collections.Generic;


using System.Text;

using System.Windows.Forms;

using System.IO;

using System.Text;

using System.Security.Cryptography;

using System.Xml;

using System.Runtime.Serialization;

using Pritatro.Common.Communication.CommonUtil;

using Pritatro.CommonCPS.Server.EntityModel;

namespace Client.Commands.AFile
{
	public class CmdDecryptDBN : Client.Controller.IMenuCommand
	{
		/// <summary>
		/// Each string is ASCII-encoded to 8 bytes, the key size and block-sized IV that DES
		/// requires.
		/// </summary>
		private const string ConfigCryptoKey = "NOWISTHE";
		private const string ConfigCryptoVI = "WINTEROF";

		public bool CanAction()
		{
			return true;
		}

        public void DoAction(object arg)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "DBN Files (*.dbn)|*.dbn";
            ofd.Multiselect = false;


            // The save dialog only appears after an existing file was picked and decrypted.
            if (ofd.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(ofd.FileName) && File.Exists(ofd.FileName))
            {
                try
                {
                    byte[] data = this.DecryptBinaryFile(ofd.FileName);
                    string name = string.Empty;
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "XML Files (*.xml)|*.xml";

                    if (sfd.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(sfd.FileName))
                    {
                        XmlDocument _doc = new XmlDocument();
                        using (MemoryStream stream = new MemoryStream(data))
                        {
                            _doc.Load(stream);
                        }

                        // The name is taken only when the document has exactly one child node. An
                        // XML declaration or a top-level comment counts as a child too, so a file
                        // with a declaration leaves name empty.
                        XmlNodeList list = _doc.ChildNodes;

                        if (list != null && list.Count == 1)
                        {
                            name = list[0].Name;
                        }

                        Configuration config = null;

                        // Compares against the bare class name without a namespace. If no name
                        // matches, config stays null, the DBNode call throws, and the catch shows
                        // the failure message.
                        if (name == typeof(APXConfiguration).Name)
                        {
                            config = this.DeserlizedFromByte<APXConfiguration>(data);
                        }
                        else if (name == typeof(DenaliConfiguration).Name)
                        {
                            config = this.DeserlizedFromByte<DenaliConfiguration>(data);
                        }
                        else if (name == typeof(TELTERAConfiguration).Name)
                        {
                            config = this.DeserlizedFromByte<TELTERAConfiguration>(data);
                        }
                        else if (name == typeof(MatrixConfiguration).Name)
                        {
                            config = this.DeserlizedFromByte<MatrixConfiguration>(data);
                        }

                        config.DBNode.Serialize(sfd.FileName);
                        MessageBox.Show("Decode the DBN file DONE!");
                    }
                }
                catch
                {
                    // Catches every exception, including decryption padding errors, malformed XML
                    // and deserialization failures.
                    MessageBox.Show("Failed to decode the DBN file.");
                }
            }
        }


		private byte[] DecryptBinaryFile(string filePathName)
		{
			byte[] fileHeader = null;
			byte[] fileBody = null;
			byte[] fileData = File.ReadAllBytes(filePathName);

			// remove beginning bytes
			byte[] cleanData = Pritatro.Common.Communication.CommonUtil.CopyRightHandler.Instance.RemoveCopyRightHeader(fileData);

			// decrypt
			using (DESCryptoServiceProvider cryptographicServiceProvider = new DESCryptoServiceProvider())
			{
				cryptographicServiceProvider.Key = Encoding.ASCII.GetBytes(ConfigCryptoKey);
				cryptographicServiceProvider.IV = Encoding.ASCII.GetBytes(ConfigCryptoVI);

				using (MemoryStream stream = new MemoryStream(cleanData))
				{
					using (CryptoStream encStream = new CryptoStream(stream, cryptographicServiceProvider.CreateDecryptor(), CryptoStreamMode.Read))
					{
						// The buffer is as long as the ciphertext. The decrypted text is never
						// longer, because padding is removed, so any unfilled tail stays zero and
						// is stripped later by ByteCut.
						fileHeader = new byte[stream.Length];
						using (BinaryReader reader = new BinaryReader(encStream))
						{
							// Read may return fewer bytes than asked for, so the loop continues
							// until the buffer is full or the stream returns 0.
							int total = 0, n;
							while (total < fileHeader.Length && (n = reader.Read(fileHeader, total, fileHeader.Length - total)) > 0) total += n;

							byte[] headBytes = new byte[10];
							Buffer.BlockCopy(fileHeader, 0, headBytes, 0, 10);
							// When the first 10 decrypted bytes read as ASCII text starting with
							// "Ver", those 10 bytes are treated as a header and dropped; otherwise
							// the whole buffer is kept.
							if (Encoding.ASCII.GetString(headBytes).StartsWith("Ver"))
							{
								fileBody = new byte[fileHeader.Length - headBytes.Length];
								Buffer.BlockCopy(fileHeader, headBytes.Length, fileBody, 0, fileBody.Length);
							}
							else
							{
								fileBody = new byte[fileHeader.Length];
								Buffer.BlockCopy(fileHeader, 0, fileBody, 0, fileHeader.Length);
							}
						}
					}
				}
			}

			// Cutting byte 0 removes the zero tail left by the buffer sizing and also any zero
			// bytes inside the body.
			return this.ByteCut(fileBody, 0);
		}

		/// <summary>
		/// Returns b with every byte equal to cut removed. Walking backwards keeps RemoveAt from
		/// shifting indices not yet visited. As an example, 3C 00 41 00 00 with cut 0 becomes 3C
		/// 41.
		/// </summary>
		private byte[] ByteCut(byte[] b, byte cut)
		{
			List<byte> list = new List<byte>();
			list.AddRange(b);

			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (list[i] == cut)
				{
					list.RemoveAt(i);
				}
			}

			byte[] r = new byte[list.Count];
			for (int j = 0; j < list.Count; j++)
			{
				r[j] = list[j];
			}

			return r;
		}

		/// <summary>
		/// T is chosen by the caller from the root element name. The result is cast with as, so an
		/// object that is not a Configuration comes back as null.
		/// </summary>
		private Configuration DeserlizedFromByte<T>(byte[] byteBuffer)
		{
			Configuration config = null;
			DataContractSerializer serializer = new DataContractSerializer(typeof(T));

			using (MemoryStream inMs = new MemoryStream(byteBuffer))
			{
				config = serializer.ReadObject(inMs) as Configuration;
			}

			return config;
		}
	}
}
