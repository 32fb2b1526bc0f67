/*
 * Chainable type switch: each case returns null once it has run its action, which skips every
 * later case and Default, or the same Switch to keep trying.
 */
using System; 

namespace HillsOfGloryPSM { 
	public static class SwitchExtensions {
		public static Switch Case<T>(this Switch @this, Action<T> action)
			where T : class { 
			if (@this == null) 
				return null; 

			T obj = @this.Target as T; 
			if (obj == null) 
				return @this; 

			action(obj); 
			return null; 
		}

		public static Switch NonNullableCase<T>(this Switch @this, Action<T> action)
			where T : struct { 
			if (@this == null) 
				return null; 

			Type t1 = typeof(T); 
			Type t2 = @this.Target.GetType(); 
			// Needs the exact runtime type of the boxed value.
			if (t1 != t2) 
				return @this; 

			T obj = (T)@this.Target; 
			action(obj); 
			return null; 
		}

		public static void Default(this Switch @this, Action action) { 
			if (@this == null) 
				return; 

			action(); 
		}
	}
} 
