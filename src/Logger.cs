using System;
using System.Collections.Generic;
using System.Resources;
using System.ComponentModel;
using HillsOfGloryPSM.Debug;

namespace HillsOfGloryPSM 
{
	/// <summary>
	/// A message prints only when its category and channel are both registered and enabled and its
	/// verbosity does not exceed the logger-wide level.
	/// </summary>
	public class Logger
	{
		public static int DefaultVerbosity = 5;

		public delegate void Print(string message);

		/// <summary>
		/// DefaultVerbosity is read when each Logger is built; changing it later does not touch
		/// existing loggers.
		/// </summary>
		private int _verbosityLogger = DefaultVerbosity;

		// not poolable, only instantiated at startup
		private class Category
		{
			public int uniqueId;
			public string categoryName;
			public int verbosityLevel;
			public bool enabled;
		}
		
		// not poolable, only instantiated at startup
		private class Channel
		{
			public int channelId;
			public Print printMethod;
			public string prefix;
			public bool enabled;
			public bool displayCategoryName;
		}

		// The map of all the categories by log context index
		private Dictionary<int, Category> _categoryListByIndex;
		/// <summary>
		/// Both maps hold the same Category objects, so a change made by index is seen by name and
		/// the other way round.
		/// </summary>
		private Dictionary<string, Category> _categoryListByName;

		// The map of existing/registered channel for the console
		private Dictionary<int, Channel> _channels;

		public int Verbosity
		{
			get
			{
				return _verbosityLogger;
			}
			set
			{
				_verbosityLogger = value;
			}
		}

		// Generic system
		public Logger()
		{
			_categoryListByIndex = new Dictionary<int, Category>();
			_categoryListByName = new Dictionary<string, Category>();
			_channels = new Dictionary<int, Channel>();
		}

		public void Term()
		{
			_categoryListByIndex.Clear();
			_categoryListByName.Clear();
			_channels.Clear();
		}

		// Set The Specific Verbosity For The Particular CatIndex
		public void SetCategoryVerbosity(int catIndex, int verbosity)
		{
			Category cat;
			bool ok = _categoryListByIndex.TryGetValue( catIndex, out cat);
			if( ok )
			{
				// Unknown indices and names are ignored silently, here and in the other setters.
				cat.verbosityLevel = verbosity;
			}
		}
		
		// Set The Specific Verbosity For The Particular CatName
		public void SetCategoryVerbosity(string name, int verbosity)
		{
			Category cat;
			bool ok = _categoryListByName.TryGetValue( name, out cat);
			if( ok )
			{
				cat.verbosityLevel = verbosity;
			}
		}
		
		// Set Enable Category By Index
		public void SetCategoryEnabled(int catIndex, bool enabled)
		{
			Category cat;
			bool ok = _categoryListByIndex.TryGetValue( catIndex, out cat);
			if( ok )
			{
				cat.enabled = enabled;
			}
		}
		
		// Set Enable Category By Name
		public void SetCategoryEnabled(string name, bool enabled)
		{
			Category cat;
			bool ok = _categoryListByName.TryGetValue( name, out cat);
			if( ok )
			{
				cat.enabled = enabled;
			}
		}
		
		// Set Enable YES/NO Channel
		public void SetChannelEnable(int channelIndex, bool enabled)
		{
			Channel channel;
			bool ok = _channels.TryGetValue( channelIndex, out channel);
			if( ok )
			{
				channel.enabled = enabled;
			}
		}


		public bool AddChannel(int channelIndex, Print printMethod, string prefix = "", bool enabled = true, bool displayCategoryName = true)
		{
			// A duplicate index returns false and keeps the existing channel unchanged.
			if (_channels.ContainsKey(channelIndex) == true)
				return false;

			Channel channel = new Channel();
			
			channel.channelId = channelIndex;
			channel.printMethod = printMethod;
			channel.enabled = enabled;
			channel.prefix = prefix;
			channel.displayCategoryName = displayCategoryName;
			
			_channels.Add(channelIndex, channel);
			return true;
		}


		// Register One New Category/Context For The Log
		public bool AddCategory(int index, string name, int verbosity = 5,  bool enabled = true)
		{	
			// Check if this index/key exist in the map of categories
			if (_categoryListByIndex.ContainsKey(index) == true || _categoryListByName.ContainsKey(name) == true)
				return false;
			// Either the index or the name already existing rejects the category, which keeps the
			// two maps in step.
			Category cat = new Category();
			
			cat.uniqueId = index;
			cat.categoryName = name;
			cat.verbosityLevel = verbosity;
			cat.enabled = enabled;
			
			_categoryListByIndex.Add(index, cat);
			_categoryListByName.Add(name,cat);

			return true;
		}
		

		// Log (several versions so as to be CATEGORY/CHANNEL/COLOR only aware if needed - if for example creating a shortcut function to an existing channel for not specifying CATEGORY to logger all the time )


		public void Log(int categoryIndex, int channelIndex, string message, int verbosity)
		{
			Category cat;
			bool ok = _categoryListByIndex.TryGetValue( categoryIndex, out cat);
			if( !ok )
				return;

			Channel channel;
			ok = _channels.TryGetValue( channelIndex, out channel);
			if( !ok )
				return;

			InternalLog(cat, channel, message, verbosity);
		}

		public void Log(int categoryIndex, int channelIndex, string message)
		{
			Category cat;
			bool ok = _categoryListByIndex.TryGetValue( categoryIndex, out cat);
			if( !ok )
				return;

			Channel channel;
			ok = _channels.TryGetValue( channelIndex, out channel);
			if( !ok )
				return;

			// Here the category's own level is compared with the logger-wide one: a category at 5
			// prints while Verbosity is 5 and is dropped at 4.
			InternalLog(cat, channel, message, cat.verbosityLevel);
		}

		private void InternalLog(Category category, Channel channel, string message, int verbosity)
		{
			// If Category/Channel doesn't exist, or be disabled, or if the verbosity is higher than the VerbosityLevel, forget it...
			if( category == null || category.enabled == false || channel == null || channel.enabled == false || verbosity > _verbosityLogger )
				return;

			if( channel.displayCategoryName )
			{
				message = "[" + category.categoryName + "] " + message;
			}
			// The prefix goes outside the category tag, e.g. "Warning:: [Core] message".
			message = channel.prefix + message;
			channel.printMethod(message);
		}
	}
}
