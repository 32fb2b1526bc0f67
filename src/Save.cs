/*
 * Stores and retrieves game settings through two named groups in
 * AppMain.application.UserSettingsMan: "Save" for persistent progress and "Session" for session
 * values. The typed getters and setters look up the "Save" group on every call and forward to it.
 * Save and Load move that group to and from a binary file. The default save and session groups are
 * read from and written to XML files. Loads return false without touching any group when their
 * file is absent.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using HillsOfGloryPSM.Input;
using System.IO;

namespace HillsOfGloryPSM
{
	//##################################################################################################//
	// Class : UserSettingsHelper
	// Usefull static functions for abstrating away the user settings
	//##################################################################################################//
	public static class UserSettingsHelper
	{
		//*****************************************************************************//
		// Save
		//*****************************************************************************//
		static private string SAVED_USER_SETTINGS_NAME = "Save";
		static public string SaveUserSettingsName
		{
			get { return SAVED_USER_SETTINGS_NAME; }
		}

		/// <summary>
		/// Each getter returns the group's success flag and delivers the value through the out
		/// parameter.
		/// </summary>
		static public bool GetSavedBool(string entryName, out bool entry)
		{
			UserSettings save = AppMain.application.UserSettingsMan.GetUserSettings(SAVED_USER_SETTINGS_NAME);
			return save.GetBool(entryName, out entry);
		}

		static public bool GetSavedInt(string entryName, out int entry)
		{
			UserSettings save = AppMain.application.UserSettingsMan.GetUserSettings(SAVED_USER_SETTINGS_NAME);
			return save.GetInt(entryName, out entry);
		}

		static public bool GetSavedString(string entryName, out string entry)
		{
			UserSettings save = AppMain.application.UserSettingsMan.GetUserSettings(SAVED_USER_SETTINGS_NAME);
			return save.GetString(entryName, out entry);
		}
		/// <summary>
		/// The caller's float is passed on as an out argument, so its previous value is replaced
		/// rather than kept as a fallback.
		/// </summary>
		static public bool GetSavedFloat(string entryName, ref float entry)
		{
			UserSettings save = AppMain.application.UserSettingsMan.GetUserSettings(SAVED_USER_SETTINGS_NAME);
			return save.GetFloat(entryName, out entry);		
		}

		/// <summary>
		/// Each setter writes into the "Save" group and returns that group's result flag.
		/// </summary>
		static public bool SetSavedBool(string entryName, bool entry)
		{
			UserSettings save = AppMain.application.UserSettingsMan.GetUserSettings(SAVED_USER_SETTINGS_NAME);
			return save.SetBool(entryName, entry);
		}

		static public bool SetSavedInt(string entryName, int entry)
		{

			UserSettings save = AppMain.application.UserSettingsMan.GetUserSettings(SAVED_USER_SETTINGS_NAME);
			return save.SetInt(entryName, entry);
		}
		
		static public bool SetSavedFloat(string entryName, float entry)
		{
			UserSettings save = AppMain.application.UserSettingsMan.GetUserSettings(SAVED_USER_SETTINGS_NAME);
			return save.SetFloat(entryName, entry);				
		}

		static public bool SetSavedString(string entryName, string entry)
		{
			UserSettings save = AppMain.application.UserSettingsMan.GetUserSettings(SAVED_USER_SETTINGS_NAME);
			return save.SetString(entryName, entry);
		}

		static private string SESSION_USER_SETTINGS_NAME = "Session";
		static public string SessionUserSettingsName
		{
			get { return SESSION_USER_SETTINGS_NAME; }
		}

		/// <summary>
		/// Writes the "Save" group in binary form to SAVE_FILE_PATH; Load reads the same file back
		/// into the same group.
		/// </summary>
		static public bool Save()
		{
			return SaveUserSettingsToBinaryFile(SAVED_USER_SETTINGS_NAME, SAVE_FILE_PATH);
		}

		static public bool Load()
		{
			return LoadUserSettingsFromBinaryFile(SAVED_USER_SETTINGS_NAME, SAVE_FILE_PATH);
		}
		
		/// <summary>
		/// The XML defaults are loaded into the group first and then written out in binary, so a
		/// later Load finds a file.
		/// </summary>
		static public void CreateDefaultSave()
		{
			LoadDefaultSave();
			Save();
		}

		public static bool LoadDefaultSave()
		{
			return LoadUserSettingsFromXml(SAVED_USER_SETTINGS_NAME, DEFAULT_SAVE_FILE_PATH);
		}

		/// <summary>
		/// Fills the "Session" group from its XML file, or returns false if that file is absent.
		/// </summary>
		public static bool LoadDefaultSession()
		{
			return LoadUserSettingsFromXml(SESSION_USER_SETTINGS_NAME, DEFAULT_SESSION_FILE_PATH);
					
		}

		public static bool SaveDefaultSession()
		{
			return SaveUserSettingsToXml(SESSION_USER_SETTINGS_NAME, DEFAULT_SESSION_FILE_PATH);
		}

		public static bool SaveDefaultSave()
		{
			return SaveUserSettingsToXml(SAVED_USER_SETTINGS_NAME, DEFAULT_SAVE_FILE_PATH);
		}

		//------------------------------------------
		static private bool SaveUserSettingsToBinaryFile(string userSettingsName, string fileName)
		{
			FileMode fm;

			if(!File.Exists(fileName))
			{
				fm = FileMode.Create;
			}
			else
			{
				fm = FileMode.Truncate;
			}


			FileStream fs = File.Open(fileName, fm);

			AppMain.application.UserSettingsMan.SerializeUserSettings(userSettingsName, fs);

			fs.Close();
			fs.Dispose();

			return true;
		}

		/// <summary>
		/// The using block closes the stream even if deserializing throws.
		/// </summary>
		static private bool LoadUserSettingsFromBinaryFile(string userSettingsName, string fileName)
		{
			if(!File.Exists(fileName))
			{
				return false;
			}
			using(Stream fs = File.OpenRead(fileName))
			{
				AppMain.application.UserSettingsMan.DeserializeUserSettings(userSettingsName, fs);
			}

			return true;
		}
		/// <summary>
		/// The XML default files sit in the same /Documents folder as the binary save. Save.xml and
		/// Save.data both feed the same "Save" group.
		/// </summary>
		static private string DEFAULT_SAVE_FILE_PATH = "/Documents/Save.xml";
		static private string DEFAULT_SESSION_FILE_PATH = "/Documents/Session.xml";
		
		static private string SAVE_FILE_PATH = "/Documents/Save.data";

		//------------------------------------------
		static private bool SaveUserSettingsToXml(string userSettingsName, string fileName)
		{
			FileMode fm;

			if(!File.Exists(fileName))
			{
				fm = FileMode.Create;
			}
			else
			{
				fm = FileMode.Truncate;
			}


			FileStream fs = File.Open(fileName, fm);

			AppMain.application.UserSettingsMan.XMLSerializeUserSettings(userSettingsName, fs);

			fs.Close();
			fs.Dispose();

			return true;
		}

		/// <summary>
		/// Mirrors the binary loader, but parses XML and closes the stream explicitly.
		/// </summary>
		static private bool LoadUserSettingsFromXml(string userSettingsName, string fileName)
		{
			if(!File.Exists(fileName))
			{
				return false;
			}
			Stream fs = File.OpenRead(fileName);

			AppMain.application.UserSettingsMan.XMLDeserializeUserSettings(userSettingsName, fs);

			fs.Close();
			fs.Dispose();

			return true;
		}
	}
}
