/*
 * Wraps one shared Logger with fixed channels and categories; Init must run before any logging
 * method, and repeated calls do nothing. Channels 0 to 2 print to the console with no prefix, a
 * "Warning:: " prefix and an "Error:: " prefix, and channel 3 feeds DebugInfo.Log.
 */
using System;
using HillsOfGloryPSM.Debug;

namespace HillsOfGloryPSM
{
	public static class SLogger
	{
		// Singleton Usage
		private static Logger _daLogger;
		
	    public static void Init()
	    {
	        if( _daLogger == null )
	        {
	            _daLogger = new Logger();

	            _daLogger.AddChannel(0, new Logger.Print(System.Console.WriteLine), "", true);
	            _daLogger.AddChannel(1, new Logger.Print(System.Console.WriteLine), "Warning:: ", true);
	            _daLogger.AddChannel(2, new Logger.Print(System.Console.WriteLine), "Error:: ", true);
	            _daLogger.AddChannel(3, new Logger.Print(DebugInfo.Log), "", true);
	            
	            // Each LogCategory value serves as both the category id and an index into
	            // categoryName, so every value must be below five. Categories get the default
	            // verbosity of 5, which equals the logger's default, so plain Log calls pass the
	            // level check.
	            foreach (LogCategory categoryValue in Enum.GetValues(typeof(LogCategory)))
	            {
	                int slotCategory = (int)categoryValue;
	                _daLogger.AddCategory(slotCategory, categoryName[slotCategory]);
	            }
	        }
	    }

  		// A Set of Macros for easier Log manipulation
		public static void Log(LogCategory category, string message)
		{
			_daLogger.Log( (int)category, 0, message );
		}

		public static void Log(LogCategory category, string message, int verbosity)
		{
			_daLogger.Log( (int)category, 0, message, verbosity );
		}
		
		public static void Warning(LogCategory category, string message)
		{
			// For a category registered as Input, this prints "Warning:: [Input] " followed by the
			// message.
			_daLogger.Log( (int)category, 1, message );
		}
		
		public static void Error(LogCategory category, string message)
		{
			_daLogger.Log( (int)category, 2, message );
		}

		// Temporary Screen Debug Message
		public static void LogScreen(LogCategory category, string message)
		{
		}

		private static string[] categoryName = 
		{
			"Core",
			"Input",
			"Loading",
			"Gameplay",
			"Menu"
		};
	}
}
