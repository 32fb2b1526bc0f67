/*
 * Holds the value that SwitchExtensions cases test against.
 */
namespace HillsOfGloryPSM { 
	public class Switch { 
		public object Target { get; set; }

		public Switch(object target) { 
			this.Target = target; 
		}
	}
}  
