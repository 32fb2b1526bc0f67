/*
 * Ties a settings loader, the command menu and a caller object together. LoadConsoleSettings must
 * run before Show, Hide or LaunchDebugConsole, because it fills _commandsData and builds the menu
 * from it. A menu button press comes back as an index into _commandsData, which is turned into a
 * reflected call on the caller object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace HillsOfGloryPSM.Debug
{
	public class DebugConsoleManager
	{	
		public enum DebugConsoleError
		{
			E_NO_LOADER = 0,
			E_INTERNAL_LOADING_ERROR,
			E_MENU_CREATION_ERROR,
			E_SUCCES
		}

		public enum DebugCallerError
		{
			E_NO_CALLER = 0,
			E_NO_DATA,
			E_NO_METHOD_TO_CALL,
			E_SUCCES
		}

		private IDebugConsoleSettingsLoader _currentLoader = null;
		private ConsoleMenuCreator _displayedConsole = null;
		private IDebugConsoleCaller _currentCaller = null;

		private List<ConsoleCommandData> _commandsData = null;

		public DebugConsoleManager(IDebugConsoleSettingsLoader loader, IDebugConsoleCaller caller)
		{
			_currentLoader = loader;
			_currentCaller = caller;
		}

		// Term console and all its components
		public void Term()
		{
			_currentLoader = null;
			_displayedConsole = null;
			_currentCaller.Term();
			_currentCaller = null;
		}

		public DebugConsoleError LoadConsoleSettings()
		{
			if (_currentLoader == null)
				return DebugConsoleError.E_NO_LOADER;

			_commandsData = null;
			bool loadOk = _currentLoader.LoadConsoleSettings(out _commandsData);
			if( !loadOk )
				return DebugConsoleError.E_INTERNAL_LOADING_ERROR;

			// A successful load replaces any earlier menu with a new one built from the fresh
			// command list.
			_displayedConsole = new ConsoleMenuCreator(_commandsData);
			return DebugConsoleError.E_SUCCES;
		}

		public void Show()
		{
			_displayedConsole.ShowConsole();
		}

		public void Hide()
		{
			_displayedConsole.HideConsole();
		}

		public DebugCallerError LaunchDebugConsole( int debugIndex )
		{
			if( _currentCaller == null )
				return DebugCallerError.E_NO_CALLER;

			if( debugIndex > _commandsData.Count - 1 )
				return DebugCallerError.E_NO_DATA;

			ConsoleCommandData currentData = _commandsData[debugIndex];
			// Looks up a public method by the command's name on the caller's runtime type, so the
			// name in the settings must match a method there exactly.
			MethodInfo method = _currentCaller.GetType().GetMethod(currentData.FunctionToCall);
			if( method == null )
				return DebugCallerError.E_NO_METHOD_TO_CALL;

			int countList = 0;
			if( currentData.ParametersList != null )
				countList = currentData.ParametersList.Count;
			// Parameters are passed in list order; a command with no list calls the method with no
			// arguments.
			object[] parameters = new object[countList];
			for( int i = 0; i < countList; ++i )
			{
				parameters[i] = currentData.ParametersList[i];
			}
			// Exceptions thrown inside the called method, or a missing method, are only written to
			// the console, and the method still returns E_SUCCES.
			try {
				var result = method.Invoke( _currentCaller, parameters );
			} 
			catch (TargetInvocationException e)
			{
				System.Console.WriteLine(e.Message);
			}
			catch (MissingMethodException e)
			{
				System.Console.WriteLine(e.Message);
			}

			return DebugCallerError.E_SUCCES;
		}
	}
}
