/*
 * Keeps every setting in one dictionary of boxed values. A typed Set call overwrites the entry for
 * a name whatever type it held before. All typed getters share one generic lookup that checks the
 * stored runtime type. The ByName wrappers drop the success flag, so their callers cannot tell a
 * missing value from a stored 0, false or "".
 */
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
	// A named set of settings: each value keeps the type it was set with (int, bool, float or string).
	// A missing key (or one of another type) reads as 0, false, 0.0f or "" and the Get* calls return false.
	public class UserSettings
	{
		private Dictionary<string, object>	m_oSettings	= new Dictionary<string, object>();

		/// <summary>
		/// This exposes the live dictionary, not a copy, so edits made through it are seen by every
		/// getter.
		/// </summary>
		internal Dictionary<string, object> Settings
		{
			get { return m_oSettings; }
		}

		public bool GetInt(string sName, out int iValue)
		{
			return Get(sName, 0, out iValue);
		}

		public bool GetBool(string sName, out bool bValue)
		{
			return Get(sName, false, out bValue);
		}

		public bool GetFloat(string sName, out float fValue)
		{
			return Get(sName, 0.0f, out fValue);
		}

		public bool GetString(string sName, out string sValue)
		{
			return Get(sName, "", out sValue);
		}

		public bool SetInt(string sName, int iValue)
		{
			// The Set calls always return true and replace a value of any type; after
			// SetString("x","a") then SetInt("x",3), GetString("x") returns false.
			m_oSettings[sName] = iValue;
			return true;
		}

		public bool SetBool(string sName, bool bValue)
		{
			m_oSettings[sName] = bValue;
			return true;
		}

		public bool SetFloat(string sName, float fValue)
		{
			m_oSettings[sName] = fValue;
			return true;
		}

		public bool SetString(string sName, string sValue)
		{
			m_oSettings[sName] = sValue;
			return true;
		}

		public int GetIntByName(string sName)
		{
			int iValue;
			GetInt(sName, out iValue);
			return iValue;
		}

		public bool GetBoolByName(string sName)
		{
			bool bValue;
			GetBool(sName, out bValue);
			return bValue;
		}

		public string GetStringByName(string sName)
		{
			string sValue;
			GetString(sName, out sValue);
			return sValue;
		}

		public void SetIntSetting(string sName, int iValue)
		{
			SetInt(sName, iValue);
		}

		public void SetBoolSetting(string sName, bool bValue)
		{
			SetBool(sName, bValue);
		}

		public void SetStringSetting(string sName, string sValue)
		{
			SetString(sName, sValue);
		}

		private bool Get<T>(string sName, T oMissing, out T oValue)
		{
			object oStored;
			// The "is T" test needs the exact boxed type: after SetInt("v",2), GetFloat("v") gives
			// 0.0f and false. A string stored as null also fails the test and reads back as "". A
			// null name makes TryGetValue throw ArgumentNullException.
			if(m_oSettings.TryGetValue(sName, out oStored) && oStored is T)
			{
				oValue = (T)oStored;
				return true;
			}
			oValue = oMissing;
			return false;
		}
	}
}
