/*
 * Keeps a list of transitions, updates each one in registration order, and drops those whose
 * IsOver is true after their update.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HillsOfGloryPSM
{
	public class TransitionManager
	{
		List<BasicTransition>	oTransitions;

		public TransitionManager()
		{
			oTransitions = new List<BasicTransition>();
		}

		public void Dispose()
		{
			Clear();
		}
		
		public void RegisterTransition(BasicTransition pTransition)
		{
			oTransitions.Add(pTransition);
		}

		public void Update()
		{
			int it = 0;
			while (it < oTransitions.Count)
			{
				oTransitions[it].Update();
				if (oTransitions[it].IsOver())
				{
					oTransitions[it] = null;
					// The index is not advanced after a removal, because the next item shifts into
					// this slot.
					oTransitions.RemoveAt(it);
				}
				else
					it++;
			}
		}

		/// <summary>
		/// Empties the list one item at a time from the front; the transitions are not stopped.
		/// </summary>
		public void Clear()
		{
			int iTransition = 0;

			while (iTransition < oTransitions.Count)
			{
				oTransitions[iTransition] = null;
				oTransitions.RemoveAt(iTransition);
			}
		}
	};
};
