using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using MathHelper = Sce.PlayStation.HighLevel.GameEngine2D.Base.MathHelper;


namespace HillsOfGloryPSM.Debug
{
	public class SettingsXmlReader : IDebugConsoleSettingsLoader
	{
		private readonly string _xmlFileName = null;

		// Construtor
		public SettingsXmlReader(string fileName)
		{
			_xmlFileName = fileName;
		}
		
		// *************
		// * Functions *
		// *************

		// Interface implemntation
		public bool LoadConsoleSettings(out List<ConsoleCommandData> commandData)
		{
			// The file name is taken relative to the fixed assets data folder.
			var reader = new XmlTextReader("/Application/assets/data/" + _xmlFileName);
			// With no resolver, external DTDs and entities are not fetched.
			reader.XmlResolver = null;

			commandData = null;
			if (reader == null)
				return false;

			// Get the first command
			reader.ReadToFollowing("Commands");
			reader.ReadToDescendant("Command");

			commandData = new List<ConsoleCommandData>();
			do
			{
				// Each Command gets its own subtree reader, so ReadCommand cannot read past that
				// element; ReadToNextSibling resumes after it.
				commandData.Add(ReadCommand(reader.ReadSubtree()));
			}
			while (reader.ReadToNextSibling("Command"));

			reader.Close();
			return true;
		}


		private ConsoleCommandData ReadCommand(System.Xml.XmlReader commandSubtree)
		{
			if (commandSubtree == null)
				return null;

			// For the first command (because only one here
			ConsoleCommandData command = new ConsoleCommandData();
			// Read each command, with its sub children
			commandSubtree.ReadToFollowing("Command");

			// Store function name
			command.FunctionToCall = commandSubtree.GetAttribute("Function");
			command.HelpMessage = commandSubtree.GetAttribute("Help");
			if (commandSubtree.NodeType != XmlNodeType.EndEntity)
			{
				while (commandSubtree.ReadToFollowing("Parameter"))
				{
					string typeName = commandSubtree.GetAttribute("Type");
					string stringValue = commandSubtree.GetAttribute("Value");

					// Type names are written without namespace, e.g. Type="Double" becomes
					// "System.Double"; GetType throws for unknown names.
					typeName = "System." + typeName;
					// Find type 	
					Type type = Type.GetType(typeName, true);
					// If type is not maintained by current assembly (i.e. if not system type)
					Assembly myAssembly = Assembly.GetAssembly(type);
					// If yes, load it manually
					Type myType = myAssembly.GetType(typeName);
					// If type is not a string, try to parse the value else store it as string
					if (typeName.Contains("String") == false)
					{
						// can convert to object
						Type[] types = { typeof(string), Type.GetType(typeName).MakeByRefType() };
						// Looks for a static TryParse(string, out T) on the parameter type.
						MethodInfo method = myType.GetMethod("TryParse", types);
						
						double parsedDouble = 0.0;
						bool parsedBool = false;
						object[] info = { stringValue, null };
						// Only Double and Boolean get a seed value; for any other type info[1]
						// stays null and the parameter is dropped.
						if (Object.ReferenceEquals(parsedDouble.GetType(), type))
						{
							info[1] = parsedDouble;
						}
						else if (Object.ReferenceEquals(parsedBool.GetType(), type))
						{
							info[1] = parsedBool;
						}
						if (method != null && info[1] != null)
						{
							// Invoke writes the parsed out value back into info[1], which is what
							// gets stored.
							object result = method.Invoke(myType, info);
							if( (Boolean)result ) {
								command.AddParameters(info[1]); 
							}
						}
					}
					else
					{
						// just a string, can be null
						command.AddParameters(stringValue);
					}
				}
			}
			return command;
		}
	}
}
