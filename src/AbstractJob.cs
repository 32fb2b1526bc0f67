/*
 * Base for jobs that keep a list of concurrency resources they depend on and a state that starts
 * idle, with subclasses supplying Start, Update and Stop. DependanciesVerified checks that every
 * listed resource is available.
 */
using System;
using System.Collections.Generic;

namespace HillsOfGloryPSM
{
	public abstract class AbstractJob
	{		
		#region Members
		protected List<IConcurrencyResource> _dependancies;
		protected JobState _state = JobState.E_IDLE;
		#endregion
		
		#region AccessorMembers
		public List<IConcurrencyResource> Dependancies
		{
			get{return _dependancies;}
		}
		
		public JobState State
		{
			get{return _state;}
		}
		#endregion
		
		//
		// Constructor
		//
		public AbstractJob ()
		{
			_dependancies = new List<IConcurrencyResource>();
		}
		
		/// <summary>
		/// Returns false without changing the list when the resource is already present, so this
		/// method never adds a duplicate.
		/// </summary>
		public bool AddDependancy(IConcurrencyResource resource)
		{
			if(_dependancies.Contains(resource))
				return false;
			else
			{
				_dependancies.Add(resource);
				return true;
			}
		}
		
		public bool RemoveDependancy(IConcurrencyResource resource)
		{
			if(!_dependancies.Contains(resource))
				return false;
			else
				return _dependancies.Remove(resource);
		}
		
		/// <summary>
		/// An empty list yields true. The first unavailable resource returns false at once.
		/// </summary>
		public virtual bool DependanciesVerified()
		{
			foreach(IConcurrencyResource resource in _dependancies)
			{
				if(!resource.Available)
					return false;
			}
			return true;
		}
		
		#region PureVirtualMethods
		public abstract JobState Start();
		public abstract JobState Update();
		public abstract void Stop();
		#endregion
	}
}
