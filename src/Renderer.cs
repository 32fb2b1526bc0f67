using System.Collections.Generic;
using System.Linq;

namespace HillsOfGloryPSM
{
	// Draws the scene's renderables pool after pool, in the order of eRenderingPoolOperationType,
	// each pool by increasing sort value (PropsManager puts its ground layer at -1500 to draw it first).
	public class Renderer
	{
		// The game's portrait screen space
		public const int				DisplayWidth	= 640;
		public const int				DisplayHeight	= 960;

		private List<Renderable>[]		m_oPools;

		public Renderer()
		{
			// One list per pool, sized by ePoolOperationsCount, so every pool value placed before
			// that entry gets its own list.
			m_oPools = new List<Renderable>[(int)eRenderingPoolOperationType.ePoolOperationsCount];
			for (int i = 0; i < m_oPools.Length; i++)
				m_oPools[i] = new List<Renderable>();
		}

		public void RegisterDisplayable(Renderable pRenderable, eRenderingPoolOperationType ePool)
		{
			m_oPools[(int)ePool].Add(pRenderable);
		}

		public void UnregisterDisplayable(Renderable pRenderable, eRenderingPoolOperationType ePool)
		{
			// Remove drops only the first matching entry, so a renderable registered twice is
			// still drawn once.
			m_oPools[(int)ePool].Remove(pRenderable);
		}

		public void Render()
		{
			BaseGraphicsDevice pDevice = AppMain.application.Graphic;
			for (int i = 0; i < m_oPools.Length; i++)
			{
				// Opaque props and units are depth-tested with alpha test (as WWIIMap.Display did before the pools)
				bool bOpaque = (i == (int)eRenderingPoolOperationType.ePoolOperationsOpaque);
				// Only the opaque pool draws with the Z buffer and alpha test on, and both are
				// switched off after it, so every other pool draws without them.
				if (bOpaque)
				{
					pDevice.EnableZBuffer();
					pDevice.EnableAlphatest();
				}
				// Stable sort: renderables with equal values keep their registration order
				foreach (Renderable pRenderable in m_oPools[i].OrderBy(r => r.GetSortValue()))
					pRenderable.Display();
				if (bOpaque)
				{
					pDevice.DisableZBuffer();
					pDevice.DisableAlphatest();
				}
			}
		}
	}
}
