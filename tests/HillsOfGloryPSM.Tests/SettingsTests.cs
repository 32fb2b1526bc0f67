using System;
using System.IO;
using HillsOfGloryPSM.DataAccess;
using Xunit;

namespace HillsOfGloryPSM.Tests
{
	public class SettingsTests
	{
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void RoundTrip_KeepsEveryValueAndItsType(bool bXml)
		{
			UserSettingsManager pWriter = new UserSettingsManager();
			UserSettings pSettings = pWriter.CreateUserSettings("Save");
			pSettings.SetIntSetting("Int", -1234567);
			pSettings.SetBoolSetting("Bool", true);
			pSettings.SetFloat("Float", 0.1f);
			pSettings.SetStringSetting("String", "Élan <\"1\"> & ;");
			MemoryStream oStream = new MemoryStream();
			if(bXml)
				pWriter.XMLSerializeUserSettings("Save", oStream);
			else
				pWriter.SerializeUserSettings("Save", oStream);

			UserSettingsManager pReader = new UserSettingsManager();
			oStream.Position = 0;
			if(bXml)
				pReader.XMLDeserializeUserSettings("Save", oStream);
			else
				pReader.DeserializeUserSettings("Save", oStream);

			UserSettings pRead = pReader.GetUserSettings("Save");
			float fValue;
			int iValue;
			Assert.Equal(-1234567, pRead.GetIntByName("Int"));
			Assert.True(pRead.GetBoolByName("Bool"));
			Assert.True(pRead.GetFloat("Float", out fValue));
			Assert.Equal(0.1f, fValue);
			Assert.Equal("Élan <\"1\"> & ;", pRead.GetStringByName("String"));
			Assert.False(pRead.GetInt("Float", out iValue));
			Assert.False(pRead.GetFloat("Int", out fValue));
		}

		[Fact]
		public void MissingKey_ReadsAsZeroFalseEmptyAndGetReturnsFalse()
		{
			UserSettings pSettings = new UserSettingsManager().CreateUserSettings("Save");
			pSettings.SetStringSetting("Name", "Roger");
			int iValue;
			bool bValue;
			float fValue;
			string sValue;
			Assert.Equal(0, pSettings.GetIntByName("PlayerLvl"));
			Assert.False(pSettings.GetBoolByName("InitFirstStart"));
			Assert.Equal("", pSettings.GetStringByName("FriendName1"));
			Assert.Equal(0, pSettings.GetIntByName("Name"));
			Assert.False(pSettings.GetInt("PlayerLvl", out iValue));
			Assert.False(pSettings.GetBool("Name", out bValue));
			Assert.False(pSettings.GetFloat("Speed", out fValue));
			Assert.Equal(0.0f, fValue);
			Assert.False(pSettings.GetString("Missing", out sValue));
			Assert.Equal("", sValue);
		}

		// UserSettingsHelper.Save/Load on /Documents/Save.data, as MainMenuStage.InitSaveAndSession uses them.
		[Fact]
		public void SaveData_SurvivesRestart_DamagedOrMissingFileLeavesFreshProfile()
		{
			HillsOfGlory pGame = TestGame.Start();
			Assert.Null(pGame.UserSettingsMan.GetUserSettings("NeverCreated"));
			UserSettings pSave = pGame.UserSettingsMan.CreateUserSettings("Save");
			pSave.SetBoolSetting("InitFirstStart", true);
			pSave.SetIntSetting("WeakMoney", 1500);
			Assert.True(UserSettingsHelper.Save());

			pGame = TestGame.Start(false);
			pGame.UserSettingsMan.CreateUserSettings("Save");
			Assert.True(UserSettingsHelper.Load());
			Assert.True(pGame.UserSettingsMan.GetUserSettings("Save").GetBoolByName("InitFirstStart"));
			Assert.Equal(1500, pGame.UserSettingsMan.GetUserSettings("Save").GetIntByName("WeakMoney"));

			byte[] aSave = File.ReadAllBytes("/Documents/Save.data");
			foreach(byte[] aDamaged in new byte[][] { aSave[..^3], System.Text.Encoding.ASCII.GetBytes("not a save file") })
			{
				File.WriteAllBytes("/Documents/Save.data", aDamaged);
				pGame.UserSettingsMan.CreateUserSettings("Save");
				Assert.ThrowsAny<Exception>(() => UserSettingsHelper.Load());
				Assert.False(pGame.UserSettingsMan.GetUserSettings("Save").GetBoolByName("InitFirstStart"));
				Assert.Equal(0, pGame.UserSettingsMan.GetUserSettings("Save").GetIntByName("WeakMoney"));
			}

			File.Delete("/Documents/Save.data");
			Assert.False(UserSettingsHelper.Load());
		}
	}
}
