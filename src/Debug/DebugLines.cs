/*
 * Each set name maps to one line object. CreateLineSet starts a set with a colour, or replaces it
 * together with its points. AddPointToSet appends only to a set that exists and ignores unknown
 * names without a message. Draw hands the context, shader and matrix to each set in turn.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM.Debug
{
	//! DebugLines keeps named sets of screen-space points, each drawn as one coloured line strip.
	public class DebugLines : IDebugDrawable
	{
		private Dictionary<string, ScreenSpaceMultipointLine> m_oLineSets = new Dictionary<string, ScreenSpaceMultipointLine>();

		public void CreateLineSet(string sName, Vector4 vColor)
		{
			m_oLineSets[sName] = new ScreenSpaceMultipointLine(vColor);
		}

		public void AddPointToSet(string sName, Vector2 vPoint)
		{
			ScreenSpaceMultipointLine pLine;
			if (m_oLineSets.TryGetValue(sName, out pLine))
				pLine.AddPoint(vPoint);
		}

		public void RemoveLineSet(string sName)
		{
			m_oLineSets.Remove(sName);
		}

		public void Draw(ref GraphicsContext graphics, ref ShaderProgram program, Matrix4 renderMatrix)
		{
			foreach (ScreenSpaceMultipointLine pLine in m_oLineSets.Values)
				pLine.Draw(ref graphics, ref program, renderMatrix);
		}
	}
}
