using System.Collections.Generic;

namespace HillsOfGloryPSM.Debug
{
	//! One debug-console command read from XML: the method to call by reflection and its parameters.
	public class ConsoleCommandData
	{
		private List<object> m_oParametersList = new List<object>();

		public string FunctionToCall { get; set; }
		public string HelpMessage { get; set; }

		public List<object> ParametersList
		{
			get { return m_oParametersList; }
		}

		public void AddParameters(object oParameter)
		{
			m_oParametersList.Add(oParameter);
		}
	}
}
