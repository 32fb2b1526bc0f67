/*
 * Loads localised strings once, at construction, from a semicolon-separated CSV and serves them by
 * ID. The column it reads comes from the system language. Returned strings have each {#name#}
 * placeholder replaced by the variable of that name, and that value is itself passed through the
 * lookup. The class also gives a short language code that other code uses to build resource names.
 */
namespace HillsOfGloryPSM
{
using System;
using System.Collections;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;

public class ResourceStringManager
{		
	/// <summary>
	/// Column 0 holds the ID. Example: "de-DE" reads column 3; any unlisted language reads the
	/// English column 2.
	/// </summary>
	private int GetColumnId()
	{		
		switch (SystemParameters.Language)
		{
			case "ja-JP":
				return (6);
				
			case "en-US":
			case "en-GB":
				return (2);
				
			case "fr-FR":
				return (1);
				
			case "es-ES":
				return (5);
				
			case "de-DE":
				return (3);
				
			case "it-IT":
				return (4);
				
			default:
				return (2);
		}
	}
	
	private string GetLanguageString()
	{		
		switch (SystemParameters.Language)
		{
			case "ja-JP":
				return ("JP");
				
			case "en-US":
			case "en-GB":
				return ("EN");
				
			case "fr-FR":
				return ("FR");
				
			case "es-ES":
				return ("SP");
				
			case "de-DE":
				return ("GER");
				
			case "it-IT":
				return ("ITA");
		}
		
		// Any language not listed above gets "EN".
		return ("EN");
	}	
	
	private Hashtable oLocalisationData = new Hashtable();		
	private Hashtable m_oVariables = new Hashtable();
	
	public ResourceStringManager()
	{
		ClearVariables();
		
		//! Ouverture du fichier
		TextReader oSentenceParser = new StreamReader("/Application/Source/Others/KitLocalisation.csv"); 
		//! Lecture de l'entete
		oSentenceParser.ReadLine();
		int iIndex = GetColumnId();
		
		string sLang = string.Empty;
		// Reading stops at end of file or at the first empty line. Rows too short for the chosen
		// column are skipped, and for a duplicate ID the first row wins.
		do
		{
			sLang = oSentenceParser.ReadLine();
			if (sLang != null)
			{
				string[] sSplittedLang = sLang.Split (new char[]{';'});
				
				if (sSplittedLang.Length > iIndex) 
				{
					if(!(oLocalisationData.ContainsKey(sSplittedLang [0])))
						oLocalisationData.Add(sSplittedLang [0], sSplittedLang [iIndex]);
				}
			}
		}
		while (null != sLang && string.Empty != sLang);
		
		oSentenceParser.Close();
	}
	
	public string GetString(string sID)
	{
		// Null or empty IDs come back unchanged, and IDs not in the table are returned as the text
		// itself.
		if (sID == string.Empty || sID == null)
			return (sID);
		if (oLocalisationData.ContainsKey(sID))
		{
			return (Parse (oLocalisationData[sID].ToString()));
		}
		return (sID);
	}
	
	private string Parse(string sString)
	{
		int iOpenVariableIndex = sString.IndexOf("{#");
		if (iOpenVariableIndex == -1) 
			return (sString);
				
		string sReturnString = sString.Clone() as string;
		while (iOpenVariableIndex != -1)
		{
			// Example: "Hi{#Ret#}there" gives open 2, close 7, length 5, and Substring(4, 3)
			// yields "Ret". Its value goes through GetString, and Replace swaps every copy of the
			// placeholder. The rescan starts from the beginning, so placeholders brought in by a
			// value are expanded too.
			int iCloseVariableIndex = sReturnString.IndexOf("#}", iOpenVariableIndex + 1);
			int iVariableLenght = iCloseVariableIndex - iOpenVariableIndex;
			string sVariableExpression = sReturnString.Substring(iOpenVariableIndex + 2, iVariableLenght - 2);
			string sVariableValue = GetString(m_oVariables[sVariableExpression] as string);
			sReturnString = sReturnString.Replace("{#" + sVariableExpression + "#}", sVariableValue);
			iOpenVariableIndex = sReturnString.IndexOf("{#");	
		}
		
		return (sReturnString);
	}
	
	public string GetLocalizationName()
	{
		return (GetLanguageString());
	}
	
	public void SetVariableValue(string sVariableName, string sVariableValue)
	{
		m_oVariables[sVariableName] = sVariableValue;	
	}
	
	public void ClearVariables()
	{
		m_oVariables.Clear();
		
		//! These variables must be recognized by each localization system.
		m_oVariables["Ret"]  = "\n";
		// These defaults are set again on every ClearVariables call, so clearing always leaves Ret
		// and Inse defined.
		m_oVariables["Inse"] = "\x06";
	}
}
}
