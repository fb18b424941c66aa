/*
 * Checks an entered email address and license key and, on a match, writes an encrypted license
 * config file and closes the dialog. applyBtn derives two candidate keys from the email with
 * getencryptedstring, each from a different number in variables, and calls activate with license
 * type 2 or 3 depending on which one equals the upper-cased key. activate either writes the config
 * file directly or, when one already exists, builds a replacement under a second name and moves it
 * into place, keeping the old file with a .bkp suffix. On success it raises HideActButton and
 * dismisses itself through Presentor, which must be set beforehand.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using Foundation;
using AppKit;

namespace ThunderbirdWizardforMac
{
	[Register ("ActivationDialogue")]
	public class ActivationDialogue : NSViewController
	{
		private NSViewController _presentor;
		#region Events
		//global events
		public EventHandler HideActButton;
		#endregion
		#region Outlets
		[Outlet]
		private NSTextField emailAddress { get; set; }

		[Outlet]
		private NSTextField licenseKey { get; set; }
		#endregion
		#region Constructors
		// Called when created from unmanaged code
		public ActivationDialogue (IntPtr handle) : base (handle)
		{
		}
		#endregion
		#region Raise Events
		internal void RaiseHideActButton()
		{
			// Checks for subscribers first, because invoking a null delegate throws.
			if(HideActButton != null)
			{
				HideActButton(this, EventArgs.Empty);
			}
		}
		#endregion
		#region Custom Properties
		public NSViewController Presentor
		{
			get
			{
				return this._presentor;
			}
			set
			{
				this._presentor = value;
			}
		}
		#endregion
		#region Override Methods
		public override void ViewWillAppear()
		{
			base.ViewWillAppear();

            try
            {
                this.View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
            }
            catch { }
		}
		#endregion
		#region Code for Activation
		public string getencryptedstring(string strEmailAdd,int iHashCode)
		{
			// Only the low 16 bits of iHashCode become the key character, and every character of
			// the email is XORed with that one character.
			char cKey = (char)iHashCode;
			int x = strEmailAdd.Length;
			char[] encChars = new char[x];
			byte[] encBytes;
			string encEmailValue;
			for (int i = 0; i < x; i++)
			{
				encChars[i] = (char)(strEmailAdd[i] ^ cKey);
			}
			// XORed characters can fall outside ASCII, so UTF-8 may give more than one byte per
			// character; the MD5 digest is then taken over these bytes.
			encBytes = System.Text.Encoding.UTF8.GetBytes(encChars);
			encEmailValue = GetMD5Hash(encBytes);
			// A digest is always 32 hex characters, so an empty result only happens when
			// GetMD5Hash caught an exception.
			if (encEmailValue.Length <= 0) 
			{
				var alert = new NSAlert
				{
					MessageText = "Error in product activation.",
					AlertStyle = NSAlertStyle.Critical,
					Icon = NSImage.ImageNamed(NSImageName.Caution) 
				};
				alert.RunModal();
				return "";
			}
			return encEmailValue;

		}

		public void activate(int iLicType)
		{
			if (!File.Exists(variables.configfilepathwithname))
			{
				// Without an existing config the file is written directly under its real name; on
				// failure createconfigwithkey has already shown its alert, so this just returns.
				if (createconfigwithkey(variables.configfile, iLicType) == 1)
				{
					return;
				}
			}
			else
			{
				// With a config already present, the new one is first written as Config1.plist in
				// the same folder, leaving the current file untouched while it is built.
				if (createconfigwithkey("Config1.plist", iLicType) == 0)
				{
					try
					{
						// An older backup is removed first because File.Move throws when the
						// destination already exists.
						if (File.Exists(variables.configfilepathwithname + ".bkp"))
						{
							File.Delete(variables.configfilepathwithname + ".bkp");
						}
					}
					catch
					{
						return;
					}
					// Moving the current config to the .bkp name frees its path for the new file.
					File.Move(variables.configfilepathwithname, variables.configfilepathwithname + ".bkp");
					if (!File.Exists(variables.configfilepathwithname))
					{
						File.Move(variables.configfilepath + "/" + "Config1.plist", variables.configfilepathwithname);
					}
					else
					{
						// If the path is still occupied after the move, that file is deleted and a
						// fresh config is written straight to the real name instead of moving
						// Config1.plist.
						try
						{
							File.Delete(variables.configfilepathwithname);
						}
						catch
						{
							var alert = new NSAlert
							{
								MessageText = "Error in product activation.",
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution)
							};
							alert.RunModal();
							return;
						}
						if (createconfigwithkey(variables.configfile, iLicType) != 0)
						{
							var alert = new NSAlert
							{
								MessageText = "Error in product activation.",
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution)
							};
							alert.RunModal();
							return;
						}

					}
				}
			}
			var alert1 = new NSAlert
			{
				MessageText = "Your product activation is successful.",
				AlertStyle = NSAlertStyle.Informational,
				Icon = NSImage.ImageNamed(NSImageName.StatusAvailable)
			};
			alert1.RunModal();
			// Subscribers are notified before the dialog is dismissed.
			this.RaiseHideActButton();
			this.Presentor.DismissViewController(this);
		}

		public string GetMD5Hash(byte[] byteInput)
		{
			try
			{
				byte[] hashmd5 = new MD5CryptoServiceProvider().ComputeHash(byteInput);
				StringBuilder md5 = new StringBuilder();
				for (int i = 0; i < hashmd5.Length; i++)
				{
					// X2 gives two upper-case hex digits per byte, which is why applyBtn
					// upper-cases the typed key before comparing.
					md5.Append(hashmd5[i].ToString("X2"));
				}
				return md5.ToString();
			}
			catch (System.Exception ex)
			{
				string msg = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + msg + " in activateDlg.GetHashByte");
				return "";
			}

		}
		/// <summary>
		/// Encodes with ASCII before hashing, so any non-ASCII character is replaced by '?' and
		/// such inputs can hash the same.
		/// </summary>
		public string GetMD5Hash(string strInput)
		{
			try
			{
				//create new instance of md5
				byte[] source = Encoding.ASCII.GetBytes(strInput);
				byte[] hashmd5 = new MD5CryptoServiceProvider().ComputeHash(source);
				StringBuilder md5 = new StringBuilder();
				for (int i = 0; i < hashmd5.Length; i++)
				{
					md5.Append(hashmd5[i].ToString("X2"));
				}
				return md5.ToString();
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Returns 0 on success and 1 on any failure: the file is created holding an encrypted
		/// header line, then an encrypted ProType line for the license type is appended.
		/// </summary>
		public int createconfigwithkey(string strFile, int iLicType)
		{
			try
			{
				if (CreateConfigFile(strFile) == 1)
				{
					var alert = new NSAlert
					{
						MessageText = "Error in product activation.",
						AlertStyle = NSAlertStyle.Warning,
						Icon = NSImage.ImageNamed(NSImageName.Caution)
					};
					alert.RunModal();
					return 1;
				}
				string strData = "";
				// Type 1 is handled by this if and types 2 and 3 by the switch; any other value
				// leaves strData empty, and that empty string is still encrypted and appended.
				if (iLicType == 1)
				{
					strData = "ProType:1";
				}
				switch (iLicType)
				{
					case 2:
						strData = "ProType:2";
						break;
					case 3:
						strData = "ProType:3";
						break;
				}
				if (AddEntryInToConfigFile(strFile, strData) == 1)
				{
					var alert = new NSAlert
					{
						MessageText = "ErrorCode006: Error in product activation.",
						AlertStyle = NSAlertStyle.Warning,
						Icon = NSImage.ImageNamed(NSImageName.Caution)
					};
					alert.RunModal();
					return 1;
				}
				return 0;
			}
			catch
			{
				return 1;
			}
		}

		public int CreateConfigFile(string strFileName)
		{
			try
			{
				if (!Directory.Exists(variables.configfilepath))
				{
					Directory.CreateDirectory(variables.configfilepath);
				}
				// FileMode.Create truncates an existing file of the same name, so the file always
				// restarts with only the header line.
				using (FileStream fstreambkp = new FileStream(variables.configfilepath + "/" + strFileName, FileMode.Create, FileAccess.ReadWrite))
				{
					using (StreamWriter swbkp = new StreamWriter(fstreambkp))
					{
						// The header text is built from configdir and encrypted with encdeckey,
						// the same key used for each entry line appended later.
						string encryptstr = Security.Encrypt(variables.configdir + " config File", variables.encdeckey);
						swbkp.WriteLine(encryptstr);
						swbkp.Close();
					}
					fstreambkp.Close();
				}
			}
			catch
			{
				return 1;
			}
			return 0;
		}

		public int AddEntryInToConfigFile(string strFileName, string strData)
		{
			try
			{
				// FileMode.Append creates the file if it is missing and writes after existing
				// lines, so the entry follows the header written by CreateConfigFile.
				using (FileStream fs = new FileStream(variables.configfilepath + "/" + strFileName, FileMode.Append, FileAccess.Write))
				{
					using (StreamWriter sw = new StreamWriter(fs))
					{
						string encryptstr = Security.Encrypt(strData, variables.encdeckey);
						sw.WriteLine(encryptstr);
						sw.Close();
					}
					fs.Close();
				}
			}
			catch
			{
				return 1;
			}
			return 0;
		}
		#endregion
		#region Button Events
		[Action ("applyBtn:")]
		private void applyBtn(NSObject sender)
		{
			string targetEmailAddress = this.emailAddress.StringValue;
			string licenseKeyEnt = this.licenseKey.StringValue;
			// The email is checked before the key, so a click with both fields empty shows only
			// the email alert.
			if (targetEmailAddress.Length <= 0)
			{
				var alert = new NSAlert
				{
					MessageText = "Email Address is missing.",
					InformativeText = "Please enter email address and proceed",
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				alert.RunModal();
				return;
			}
			else if (licenseKeyEnt.Length <= 0)
			{
				var alert = new NSAlert
				{
					MessageText = "License Key is missing.",
					InformativeText = "Please enter license key and proceed",
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				alert.RunModal();
				return;
			}
			else
			{
				string strData = getencryptedstring(targetEmailAddress, variables.LICPIN1);
				// Upper-casing lets a key typed in lower case match the upper-case hex digest.
				string upKey = licenseKeyEnt.ToUpper();
				if (strData == upKey)
				{
					// A match on the LICPIN1 key activates license type 2; only if that fails is
					// the LICPIN2 key derived and tried for type 3.
					this.activate(2);
				}
				else if (getencryptedstring(targetEmailAddress, variables.LICPIN2) == upKey)
				{
					this.activate(3);
				}
				else
				{
					var alert = new NSAlert
					{
						MessageText = "Activation Failed",
						InformativeText = "Wrong Email ID or License Key. Please enter correct details",
						AlertStyle = NSAlertStyle.Warning,
						Icon = NSImage.ImageNamed(NSImageName.Caution)
					};
					alert.RunModal();
					return;
				}
			}
		}

		[Action ("cancelBtn:")]
		private void cancelBtn(NSObject sender)
		{
			// Closes the dialog without writing anything or raising HideActButton.
			this.Presentor.DismissViewController(this);
		}
		#endregion
		#region Outlet Cleanup
		/// <summary>
		/// Disposes each text field outlet and clears its reference; the null checks make a
		/// repeated call do nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (emailAddress != null)
			{
				emailAddress.Dispose();
				emailAddress = null;
			}
			if (licenseKey != null)
			{
				licenseKey.Dispose();
				licenseKey = null;
			}
		}
		#endregion
	}
}
