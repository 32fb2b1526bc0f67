/*
 * Owns named pools of impact tiles and starts impacts from them. Each name is reserved once,
 * either as a single reusable tile or as a ring of several. StartImpact takes a tile from the
 * pool, registers it with the scene renderer on the pool's layer and starts its animation. Update
 * walks the registered tiles layer by layer and unregisters each one whose Update returns false.
 * m_oDisplayedTiles stops an active tile from being added to a layer list twice.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace HillsOfGloryPSM
{
	public class ExplosionsManager : IDisposable
	{
		TilesBank m_pTilesBank;
		Scene m_pScene;
		/// <summary>
		/// One pool per tile name; the first reservation of a name wins, and later ones are
		/// ignored.
		/// </summary>
		Dictionary<string, AbstractImpactStorage>	m_oImpactTilesMap = new Dictionary<string, AbstractImpactStorage>();
		/// <summary>
		/// Used as a set: every value is null, and the keys are the tiles currently held in a layer
		/// list.
		/// </summary>
		Dictionary<AbstractImpactTile, Object>		m_oDisplayedTiles = new Dictionary<AbstractImpactTile, Object>();
		/// <summary>
		/// One tile list per layer, indexed by the layer enum's integer value; ten slots are
		/// created.
		/// </summary>
		List<AbstractImpactTile>[]					m_oRegisteredTiles = new List<AbstractImpactTile>[10];

		public ExplosionsManager(TilesBank pTilesBank, Scene pScene)
		{
			for (int i = 0; i < m_oRegisteredTiles.Length; ++i)
			{
				m_oRegisteredTiles[i] = new List<AbstractImpactTile>();
			}

			m_pTilesBank = pTilesBank;
			m_pScene = pScene;

			// Called on the class, so this bank is shared by all impact tiles rather than by this
			// manager alone.
			AbstractImpactTile.SetTilesBank(m_pTilesBank);
		}

		/// <summary>
		/// Reserves a single-tile pool and returns its size, or Vector2.Zero if the name is already
		/// taken.
		/// </summary>
		public Vector2	ReserveImpactTile(string sTileName, string sAnimationName, bool bUseFlip, eRenderingPoolOperationType eLayer = eRenderingPoolOperationType.ePoolOperationsProjector, bool bReplayTile = true)
		{
			if (m_oImpactTilesMap.ContainsKey(sTileName) == false)
			{
				StaticImpactStorage pImpactList = new StaticImpactStorage(eLayer, bReplayTile, bUseFlip, sTileName, sAnimationName);
				m_oImpactTilesMap.Add(sTileName, pImpactList);

				return pImpactList.GetSize();
			}

			return Vector2.Zero;
		}

		/// <summary>
		/// Same as above, but builds a ring of iNumber tiles.
		/// </summary>
		public Vector2	ReserveImpactTile(string sTileName, string sAnimationName, int iNumber, bool bUseFlip, eRenderingPoolOperationType eLayer = eRenderingPoolOperationType.ePoolOperationsProjector, bool bReplayNextTile = true)
		{
			if (m_oImpactTilesMap.ContainsKey(sTileName) == false)
			{
				DynamicImpactList	pImpactList = new DynamicImpactList(eLayer, bReplayNextTile, bUseFlip, sTileName, sAnimationName, iNumber);
				m_oImpactTilesMap.Add(sTileName, pImpactList);

				return pImpactList.GetSize();
			}

			return Vector2.Zero;
		}

		/// <summary>
		/// Takes a tile from the named pool without registering or starting it; vPosition and
		/// bLoopAnimation are not used here.
		/// </summary>
		public AbstractImpactTile	GetImpactTile(string sTileName, Vector2 vPosition, bool bLoopAnimation)
		{
			if (m_oImpactTilesMap.ContainsKey(sTileName) == false)
			{
			    return null;
			}

			AbstractImpactTile pImpactTile = m_oImpactTilesMap[sTileName].GetImpactTile();

			if (pImpactTile == null)
			{
			    return null;
			}

			return pImpactTile;
		}

		public AbstractImpactTile	StartImpact(string sTileName, Vector2 vPosition, bool bLoopAnimation = false)
		{
			return (InternalStartImpact(sTileName, vPosition, bLoopAnimation));
		}
		
		public void UpdateTileList(eRenderingPoolOperationType eLayer, List<AbstractImpactTile> oTileList)
		{
			// Iterates over a copy because finished tiles are removed from oTileList inside the
			// loop.
			foreach (AbstractImpactTile pImpactTile in new List<AbstractImpactTile>(oTileList))
			{
				// A false return counts as finished: the tile leaves the renderer, the displayed
				// set and this layer list.
				bool bIsOver = pImpactTile.Update();
				if (bIsOver == false)
				{
					m_pScene.GetRenderer().UnregisterDisplayable(pImpactTile, eLayer);
					m_oDisplayedTiles.Remove(pImpactTile);
					oTileList.Remove(pImpactTile);
				}
			}
		}
		public void Update()
		{
			// Only the first five layer lists are visited; tiles on layers whose value is 5 or
			// more are never updated or unregistered here.
			for (int i = 0; i < 5; ++i)
			{
				UpdateTileList((eRenderingPoolOperationType)i, m_oRegisteredTiles[i]);
			}
		}

		public void Display(eRenderingPoolOperationType eType)
		{
		}

		public void Dispose()
		{
			// Disposes every pool, and the pools dispose their tiles; the layer lists and the
			// displayed set are left untouched.
			foreach (IDisposable kvp in m_oImpactTilesMap.Values)
			{
				kvp.Dispose();
			}
		}

		public AbstractImpactTile	InternalStartImpact(string sTileName, Vector2 vPosition, bool bLoopAnimation)
		{
			if (m_oImpactTilesMap.ContainsKey(sTileName) == false)
			{
				return null;
			}

			AbstractImpactTile pImpactTile = m_oImpactTilesMap[sTileName].GetImpactTile();

			if (pImpactTile == null)
			{
				return null;
			}

			// A replayed tile that is already active is not added to its layer list again, but it
			// is still registered and restarted below.
			if (m_oDisplayedTiles.ContainsKey(pImpactTile) == false)
			{
				eRenderingPoolOperationType eLayer = m_oImpactTilesMap[sTileName].GetLayer();
				m_oRegisteredTiles[(int)eLayer].Add(pImpactTile);
				m_oDisplayedTiles.Add(pImpactTile, null);
			}

			m_pScene.GetRenderer().RegisterDisplayable(pImpactTile, m_oImpactTilesMap[sTileName].GetLayer());
			pImpactTile.StartImpact(vPosition, bLoopAnimation);
			return (pImpactTile);
		}
	};
};
