/*
 * Ordinal, culture-independent prefix test through String.StartsWith; a null source throws.
 */
using System;

namespace HillsOfGloryPSM
{
	public static class StringTool
	{
		public static bool StartWith(string sSource, string sBeginWith)
		{
			return sSource.StartsWith(sBeginWith, StringComparison.Ordinal);
		}
	}


	
}
