/*
 * Loads a mission's props from XML into the map's hittable lists and drives them each frame. Props
 * without a z-buffer go to one list, drawn from a background-projector callback; z-buffered props
 * go to another, drawn from an opaque-pass callback. Both callbacks are registered with the scene
 * renderer in the constructor and unregistered in Dispose. Update advances both lists unless Stop
 * has frozen the manager, and Start unfreezes it.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using System.Xml;
using System.Globalization;

namespace HillsOfGloryPSM
{
	public class PropsManager : IDisposable
	{
		WWIIMap									m_pCurrentMap;
		TilesBank								m_pTilesBank;
		bool									m_bFrozen;
		TimeManager								m_oTime;
		/// <summary>
		/// The initial empty list is replaced in the constructor by the map's hittable lists,
		/// indexed by EHittable.
		/// </summary>
		List<List<HittableObject>>				m_vProps = new List<List<HittableObject>>();
		CallBackRenderable						m_oBackground = null;
		CallBackRenderable						m_oOpaque = null;

		// -----------------------------------------------------------
		public PropsManager(WWIIMap pMap, TilesBank pTilesBank)
		{
			m_pCurrentMap = pMap;
			m_pTilesBank = pTilesBank;
			m_bFrozen = false;
			
			m_vProps = pMap.GetHittables();
			m_oTime = new TimeManager();
			
			m_oBackground = new CallBackRenderable(-1500f, DisplayBackground);
			m_oOpaque = new CallBackRenderable(0f, DisplayOpaque);
			
			pMap.GetScene().GetRenderer().RegisterDisplayable(m_oBackground, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector);
			pMap.GetScene().GetRenderer().RegisterDisplayable(m_oOpaque, eRenderingPoolOperationType.ePoolOperationsOpaque);
		}

		public void Dispose()
		{
			// Must use the same layers as the registrations in the constructor.
			m_pCurrentMap.GetScene().GetRenderer().UnregisterDisplayable(m_oBackground, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector);
			m_pCurrentMap.GetScene().GetRenderer().UnregisterDisplayable(m_oOpaque, eRenderingPoolOperationType.ePoolOperationsOpaque);

			foreach (List<HittableObject> vPropList in m_vProps)
			{
				foreach (HittableObject oProp in vPropList)
				{}
			}
		}

		// -----------------------------------------------------------
		public void Update()
		{
			if (!m_bFrozen)
			{
				// The foreach casts each HittableObject to PropController, so any other hittable
				// type in these lists throws InvalidCastException; the same holds in Display and
				// DisplayDebug.
				foreach (PropController oProp in m_vProps[(int)EHittable.E_HITTABLE_CHAR_NUM])
				{
					oProp.Update();
				}

				foreach (PropController oProp in m_vProps[(int)EHittable.E_HITTABLE_PROP_WITH_Z_BUFFER])
				{
					oProp.Update();
				}
			}
		}

		// -----------------------------------------------------------
		public void Display(EHittable ePropType)
		{
			// The EHittable value doubles as the list index.
			int ePropTypeIndex = (int)ePropType;

			foreach (PropController oProp in m_vProps[ePropTypeIndex])
			{
				oProp.Display();
			}
		}

		// -----------------------------------------------------------
		public void DisplayDebug()
		{
			foreach (PropController oProp in m_vProps[(int)EHittable.E_HITTABLE_CHAR_NUM])
			{
				oProp.DisplayDebug();
			}

			foreach (PropController oProp in m_vProps[(int)EHittable.E_HITTABLE_PROP_WITH_Z_BUFFER])
			{
				oProp.DisplayDebug();
			}
		}

		// -----------------------------------------------------------
		public void LoadMissionProps(ResourceInfo oFileInfo)
		{
			// One descriptor is reused for every prop, so rot_z, which is set only when present,
			// carries over from the previous prop.
			PropDesc oDesc = new PropDesc();
			oDesc.sTileId = "Bunker";
			oDesc.pTilesBank = m_pTilesBank;

			// Load mission file
			XmlDocument	document = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while the file loads.
			document.XmlResolver = null;
			document.Load(oFileInfo.GetFullPath());

			XmlNodeList	xmlProps = document.GetElementsByTagName("Prop");

			// Parse mission's props
			int id = 0;
			foreach (XmlNode xmlProp in xmlProps)
			{
				XmlAttributeCollection xmlProperties = xmlProp.Attributes;

				// Invariant culture, so "1.5" parses the same whatever the device locale.
				oDesc.vPosition.X =	float.Parse(xmlProperties["pos_x"].Value, CultureInfo.InvariantCulture);
				oDesc.vPosition.Y =	float.Parse(xmlProperties["pos_y"].Value, CultureInfo.InvariantCulture);
				
				oDesc.iNumStates = int.Parse(xmlProperties["nb_states"].Value);

				// Exact, case-sensitive match: only the text False selects the non-z-buffered
				// list, and any other value, e.g. false, selects the z-buffered one.
				if (xmlProperties["zbuffer"].Value == "False")
				{
					oDesc.eType = EHittable.E_HITTABLE_CHAR_NUM;
				}
				else
				{
					oDesc.eType = EHittable.E_HITTABLE_PROP_WITH_Z_BUFFER;
				}

				// Ids count from 0 in file order across both lists.
				oDesc.iUniqueId = id;
				id++;

				oDesc.sTileId = xmlProperties["tileID"].Value;
				oDesc.iMaxHitPoint = int.Parse(xmlProperties["hp_max"].Value);

				// Optional arguments
				if (xmlProperties["rot_z"] != null)
				{
					oDesc.fZAngleRad = float.Parse(xmlProperties["rot_z"].Value, CultureInfo.InvariantCulture);
					oDesc.fZAngleRad *= MathExtension.ConvertDegToRad;
				}

				// Required even though it sits among the optional ones: a missing attribute gives
				// a null node, and .Value throws, as for pos_x, pos_y, nb_states, zbuffer, tileID
				// and hp_max.
				oDesc.fFramerateMultiplier = float.Parse(xmlProperties["framerate_multiplier"].Value, CultureInfo.InvariantCulture);

				// Other optional arguments:
				oDesc.fOpacity = 1.0f;
				oDesc.fScale = 1.0f;
				oDesc.fRotation = 0.0f;

				// When their attribute is absent, opacity, scale and rotation fall back to the
				// defaults set just above rather than to the previous prop's values.
				if (xmlProperties["opacity"] != null)
				{
					oDesc.fOpacity = float.Parse(xmlProperties["opacity"].Value, CultureInfo.InvariantCulture);
				}

				if (xmlProperties["scale"] != null)
				{
					oDesc.fScale = float.Parse(xmlProperties["scale"].Value, CultureInfo.InvariantCulture);
				}

				if (xmlProperties["rotation"] != null)
				{
					oDesc.fRotation = float.Parse(xmlProperties["rotation"].Value, CultureInfo.InvariantCulture);
				}

				// Stored in the list chosen by eType, so Update and the matching display callback
				// reach it.
				m_vProps[(int)oDesc.eType].Add(new PropController(oDesc));
			}
		}

		// -----------------------------------------------------------
		public void Start()
		{
			m_oTime.Resume();
			m_bFrozen = false;
		}

		// -----------------------------------------------------------
		public void Stop()
		{
			// Freezing only stops Update; the display callbacks keep drawing the props.
			m_oTime.Stop();
			m_bFrozen = true;
		}

		public void DisplayBackground()
		{
			Display(EHittable.E_HITTABLE_CHAR_NUM);
		}

		public void DisplayOpaque()
		{
			Display(EHittable.E_HITTABLE_PROP_WITH_Z_BUFFER);
		}
		
		// -----------------------------------------------------------
		public void Serialize(UserSettings pGameModeDictionary)
		{
		}

		// -----------------------------------------------------------
		public void Restore(UserSettings pGameModeDictionary)
		{
		}

		// -----------------------------------------------------------
		public void PrintInfo()
		{
		}

		// -----------------------------------------------------------
		public List<List<HittableObject>> GetOnScreenProps()
		{
			// Returns the full per-type lists without any filtering.
			return m_vProps;
		}

		public void UnloadAfterRenderToTexture()
		{}

	};


}
