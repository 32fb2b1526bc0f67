using System.Collections.Generic;
using System.IO;

namespace HillsOfGloryPSM
{
	// Resolves a logical resource name to its file under /Application through the resource index
	// shipped with the game (Source/Others/ResourceIndex.txt, lines "Name;relative/path", # comments).
	public class ResourceInfo
	{
		private const string					ROOT			= "/Application/";
		/// <summary>
		/// Loaded once, on first use of the class. A missing or unreadable index file makes that
		/// first use throw, and every later use of ResourceInfo fails too.
		/// </summary>
		private static readonly Dictionary<string, string>	s_oIndex	= LoadIndex(ROOT + "Source/Others/ResourceIndex.txt");
		private static readonly HashSet<string>	s_oMissing		= new HashSet<string>();

		private string							m_sName;
		private string							m_sFullPath;
		private bool							m_bIndexed;

		public ResourceInfo(string sName)
		{
			string sPath;
			m_sName = sName;
			m_bIndexed = s_oIndex.TryGetValue(sName, out sPath);
			// A name missing from the index is used as a path under /Application as it stands.
			m_sFullPath = ROOT + (m_bIndexed ? sPath : sName);
		}

		// The path to open; an unknown name is logged once (Exists() only probes)
		public string GetFullPath()
		{
			if (!m_bIndexed)
			{
				lock (s_oMissing)
				{
					// The set is static and shared by every instance and thread, so each missing
					// name is logged only once.
					if (s_oMissing.Add(m_sName))
						SLogger.Error(LogCategory.E_LOADING, "ResourceInfo: missing resource " + m_sName);
				}
			}
			return m_sFullPath;
		}

		public string GetFileName()
		{
			return Path.GetFileName(m_sFullPath);
		}

		public bool Exists()
		{
			return File.Exists(m_sFullPath);
		}

		private static Dictionary<string, string> LoadIndex(string sIndexFile)
		{
			Dictionary<string, string> oIndex = new Dictionary<string, string>();
			foreach (string sLine in File.ReadAllLines(sIndexFile))
			{
				string sEntry = sLine.Trim();
				int iSeparator = sEntry.IndexOf(';');
				// The line is trimmed before this test, so an indented "#" line is a comment too.
				// Lines without ';' are skipped.
				if (sEntry.StartsWith("#") || iSeparator < 0)
					continue;
				// Only the first ';' separates name and path, and a later duplicate name overrides
				// an earlier one. "Tank ; Tiles/tank.png" maps "Tank" to "Tiles/tank.png".
				oIndex[sEntry.Substring(0, iSeparator).Trim()] = sEntry.Substring(iSeparator + 1).Trim();
			}
			return oIndex;
		}
	}
}
