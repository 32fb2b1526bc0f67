/*
 * Writes one value of each type into a "Save" settings set and reads it back through a second
 * manager, once with the binary serializer and once with the XML one. Then it checks the values
 * and that a typed getter refuses a value stored as another type.
 */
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
			// Non-ASCII text and XML markup characters test escaping in both formats.
			pSettings.SetStringSetting("String", "Élan <\"1\"> & ;");
			MemoryStream oStream = new MemoryStream();
			if(bXml)
				pWriter.XMLSerializeUserSettings("Save", oStream);
			else
				pWriter.SerializeUserSettings("Save", oStream);

			UserSettingsManager pReader = new UserSettingsManager();
			// The stream is rewound, or the reader would start at its end.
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
			// GetInt and GetFloat return false rather than converting.
			Assert.False(pRead.GetInt("Float", out iValue));
			Assert.False(pRead.GetFloat("Int", out fValue));
		}
	}
}
