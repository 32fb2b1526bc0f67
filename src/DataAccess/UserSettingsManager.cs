/*
 * Settings are kept by name in a dictionary, and one named set at a time is written or read as
 * binary or as XML. Both readers fill a fresh UserSettings inside Read, which stores it only if
 * the reader returns normally. A failure logs a warning and rethrows, and the set held before
 * stays in place. Binary stores each value's type as its index in the type table; XML stores the
 * name at the same index in the name table, so the two tables must stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace HillsOfGloryPSM.DataAccess
{
	// The named UserSettings of the application ("Save", "Session", the save slots) and their files.
	// Binary: int count, then per setting: string name, byte type (index in s_aTypes), value.
	// XML: <UserSettings Name="..."><Setting Name="..." Type="Int|Bool|Float|String" Value="..."/></UserSettings>.
	// Reading replaces the named settings only once the whole stream is read; a damaged stream throws and changes nothing.
	public class UserSettingsManager
	{
		/// <summary>
		/// The index of each type is its binary type code, and it also picks the XML type name at
		/// the same position.
		/// </summary>
		private static readonly Type[]		s_aTypes		= { typeof(int), typeof(bool), typeof(float), typeof(string) };
		private static readonly string[]	s_aTypeNames	= { "Int", "Bool", "Float", "String" };

		private Dictionary<string, UserSettings>	m_oUserSettings	= new Dictionary<string, UserSettings>();

		// Starts the named settings empty
		public UserSettings CreateUserSettings(string sName)
		{
			UserSettings pSettings = new UserSettings();
			// Replaces any set already stored under that name.
			m_oUserSettings[sName] = pSettings;
			return pSettings;
		}

		// null if the name was never created nor read
		public UserSettings GetUserSettings(string sName)
		{
			UserSettings pSettings;
			if(!m_oUserSettings.TryGetValue(sName, out pSettings))
			{
				SLogger.Warning(LogCategory.E_CORE, "Unknown user settings " + sName);
			}
			// Null after a failed lookup; both writers read .Settings from this result, so the
			// name must exist before writing.
			return pSettings;
		}

		public void SerializeUserSettings(string sName, Stream oStream)
		{
			// The writer leaves the stream open and is only flushed, so the caller keeps ownership
			// of the stream.
			BinaryWriter oWriter = new BinaryWriter(oStream, Encoding.UTF8, true);
			Dictionary<string, object> oSettings = GetUserSettings(sName).Settings;
			// Example: a single int setting Lives=3 takes 15 bytes: count 1 (4 bytes), then
			// "Lives" with its one-byte length prefix (6 bytes), then type byte 0, then the int (4
			// bytes).
			oWriter.Write(oSettings.Count);
			foreach(KeyValuePair<string, object> oSetting in oSettings)
			{
				int iType = Array.IndexOf(s_aTypes, oSetting.Value.GetType());
				oWriter.Write(oSetting.Key);
				oWriter.Write((byte)iType);
				switch(iType)
				{
				case 0:
					oWriter.Write((int)oSetting.Value);
					break;
				case 1:
					oWriter.Write((bool)oSetting.Value);
					break;
				case 2:
					oWriter.Write((float)oSetting.Value);
					break;
				default:
					oWriter.Write((string)oSetting.Value);
					break;
				}
			}
			oWriter.Flush();
		}

		public void DeserializeUserSettings(string sName, Stream oStream)
		{
			Read(sName, delegate(UserSettings pSettings)
			{
				BinaryReader oReader = new BinaryReader(oStream, Encoding.UTF8, true);
				int iCount = oReader.ReadInt32();
				for(int i = 0; i < iCount; i++)
				{
					string sKey = oReader.ReadString();
					switch(oReader.ReadByte())
					{
					case 0:
						pSettings.Settings[sKey] = oReader.ReadInt32();
						break;
					case 1:
						pSettings.Settings[sKey] = oReader.ReadBoolean();
						break;
					case 2:
						pSettings.Settings[sKey] = oReader.ReadSingle();
						break;
					case 3:
						pSettings.Settings[sKey] = oReader.ReadString();
						break;
					default:
						throw new InvalidDataException("unknown type of setting " + sKey);
					}
				}
				// The set must end the stream: any byte left after the last setting counts as
				// damage. A stream holding more data after this set is therefore rejected.
				if(oStream.ReadByte() != -1)
				{
					throw new InvalidDataException("data after the last setting");
				}
			});
		}

		public void XMLSerializeUserSettings(string sName, Stream oStream)
		{
			XmlWriterSettings oXmlSettings = new XmlWriterSettings();
			oXmlSettings.Indent = true;
			oXmlSettings.IndentChars = "\t";
			oXmlSettings.CloseOutput = false;
			using(XmlWriter oWriter = XmlWriter.Create(oStream, oXmlSettings))
			{
				oWriter.WriteStartElement("UserSettings");
				oWriter.WriteAttributeString("Name", sName);
				foreach(KeyValuePair<string, object> oSetting in GetUserSettings(sName).Settings)
				{
					oWriter.WriteStartElement("Setting");
					oWriter.WriteAttributeString("Name", oSetting.Key);
					oWriter.WriteAttributeString("Type", s_aTypeNames[Array.IndexOf(s_aTypes, oSetting.Value.GetType())]);
					// The invariant culture keeps the decimal point fixed, so floats written under
					// one locale read back under another; bools are written as True or False,
					// which ChangeType parses back.
					oWriter.WriteAttributeString("Value", Convert.ToString(oSetting.Value, CultureInfo.InvariantCulture));
					oWriter.WriteEndElement();
				}
				oWriter.WriteEndElement();
			}
		}

		public void XMLDeserializeUserSettings(string sName, Stream oStream)
		{
			Read(sName, delegate(UserSettings pSettings)
			{
				XmlDocument oDocument = new XmlDocument();
				oDocument.Load(oStream);
				// Only the root's direct Setting children are read, and the root's Name attribute
				// is not compared with sName. A value text that does not parse as its type makes
				// ChangeType throw, so the old set is kept.
				foreach(XmlElement oSetting in oDocument.DocumentElement.SelectNodes("Setting"))
				{
					int iType = Array.IndexOf(s_aTypeNames, oSetting.GetAttribute("Type"));
					if(iType < 0)
					{
						throw new InvalidDataException("unknown type of setting " + oSetting.GetAttribute("Name"));
					}
					pSettings.Settings[oSetting.GetAttribute("Name")] = Convert.ChangeType(oSetting.GetAttribute("Value"), s_aTypes[iType], CultureInfo.InvariantCulture);
				}
			});
		}

		private void Read(string sName, Action<UserSettings> pRead)
		{
			UserSettings pSettings = new UserSettings();
			try
			{
				pRead(pSettings);
			}
			catch(Exception e)
			{
				SLogger.Warning(LogCategory.E_LOADING, "User settings " + sName + " not read: " + e.Message);
				throw;
			}
			m_oUserSettings[sName] = pSettings;
		}
	}
}
