/*
 * Builds a two-quad background from a level XML file and draws it, and holds static lookup tables
 * for heroes, missions, save-slot keys and power keys. LoadFromFile reads the Background element
 * and fetches its texture from the scene's texture bank. It then builds two mirrored quads that
 * meet at x = 320. Display binds that texture and draws both quads, so LoadFromFile must run
 * first; the constructor only stores the scene that LoadFromFile needs.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using System.Xml;

namespace HillsOfGloryPSM
{
    public class WWIIBackGround : IDisposable
    {
        /// <summary>
        /// Parses the level file, then reassigns m_pTexture, m_pGeometryLeft and m_pGeometryRight
        /// on each call. Both quads sample one texture, and useLeft decides whether their U range
        /// starts at 0 or at 0.5.
        /// </summary>
        public void LoadFromFile(ResourceInfo oLevelFileInfo)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(oLevelFileInfo.GetFullPath());
			
			string oBackgroundtexture = string.Empty;
			string oUseLeft = string.Empty;
			XmlNodeList pNode = xmldoc.GetElementsByTagName("Background");
			
			// Each Background element overwrites both values, so the last one in the file wins;
			// with none, both strings stay empty. An element lacking either attribute gets null
			// from the indexer, and .Value throws.
			foreach (XmlNode c in pNode)
			{
				XmlAttributeCollection col = c.Attributes;
				oBackgroundtexture = col["resource"].Value;
				oUseLeft = col["useLeft"].Value;
			}
			
			
			int iLocalOffset = 0;
			// Exact, case-sensitive match: only the literal "False" selects offset 0.5 in U.
			// "false", "True" or an empty value all keep offset 0.
			if (oUseLeft == "False")
			{
				iLocalOffset = 1;
			}

            // GEOMETRY INIT m_pGeometryLeft
			m_pTexture = (m_pScene.GetTextureBank().GetTexture(new ResourceInfo(oBackgroundtexture)));

            Vector2 dim = new Vector2(434, 1024);
			// Bottom-left corner of the left quad: x = 320 - 434 = -114, y = -62. The left quad
			// therefore spans x -114..320 and y -62..962, ending where the right quad starts.
			Vector2 s_vRealSize = new Vector2(320-434, -62);

			int iTextureWidth = m_pTexture.Width;
			// Widths up to 512 count double for the UV math, so a 512-wide texture yields the same
			// UVs as a 1024-wide one.
			if (iTextureWidth <= 512)
				iTextureWidth *= 2;

			float fOffsetRight = iLocalOffset * 0.5f;

			// Right U edge is the quad width minus two texels, shifted by the half offset. At
			// width 1024 with offset 0: (434 - 2)/1024 = 0.421875, or 0.921875 when useLeft is
			// "False". A 300-wide texture counts as 600, giving 432/600 = 0.72.
			float fRightUV = fOffsetRight + dim.X / iTextureWidth - (2f / iTextureWidth);

			m_pGeometryLeft = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);

			VertexEntry vertex0;
			VertexEntry vertex1;
			VertexEntry vertex2;
			VertexEntry vertex3;

			// Order is bottom-left, top-left, top-right, bottom-right; the bottom edge (y = -62)
			// gets V = 1 and the top edge gets V = 0.
			vertex0 = new VertexEntry(new Vector3(s_vRealSize.X , s_vRealSize.Y , 0.0f), new Vector2(fOffsetRight, 1.0f));
			vertex1 = new VertexEntry(new Vector3(s_vRealSize.X , s_vRealSize.Y + dim.Y , 0.0f), new Vector2(fOffsetRight, 0.0f));
			vertex2 = new VertexEntry(new Vector3(s_vRealSize.X + dim.X, s_vRealSize.Y + dim.Y , 0.0f), new Vector2(fRightUV, 0.0f));
			vertex3 = new VertexEntry(new Vector3(s_vRealSize.X + dim.X, s_vRealSize.Y , 0.0f), new Vector2(fRightUV, 1.0f));
			
			m_pGeometryLeft.AddVertex(vertex0);
			m_pGeometryLeft.AddVertex(vertex1);
			m_pGeometryLeft.AddVertex(vertex2);
			m_pGeometryLeft.AddVertex(vertex3);

			// Strip order 0,1,3,2 makes triangles 0-1-3 and 1-3-2, which cover the quad. Plain
			// 0,1,2,3 would leave its lower-right half uncovered.
			m_pGeometryLeft.AddTriangleStripIndice(0);
			m_pGeometryLeft.AddTriangleStripIndice(1);
			m_pGeometryLeft.AddTriangleStripIndice(3);
			m_pGeometryLeft.AddTriangleStripIndice(2);

			m_pGeometryLeft.UpdatePtr();
			
			// GEOMETRY INIT m_pGeometryRight

			m_pGeometryRight = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);

			// Mirror of the left quad over x 320..754. U runs from fRightUV at the seam to
			// fOffsetRight at the outer edge, so both quads sample the same texel column at x =
			// 320.
			vertex0 = new VertexEntry(new Vector3(320.0f, s_vRealSize.Y, 0.0f), new Vector2(fRightUV, 1.0f));
			vertex1 = new VertexEntry(new Vector3(320.0f, s_vRealSize.Y + dim.Y, 0.0f), new Vector2(fRightUV, 0.0f));
			vertex2 = new VertexEntry(new Vector3(320.0f + dim.X, s_vRealSize.Y + dim.Y, 0.0f), new Vector2(fOffsetRight, 0.0f));
			vertex3 = new VertexEntry(new Vector3(320.0f + dim.X, s_vRealSize.Y, 0.0f), new Vector2(fOffsetRight, 1.0f));

			m_pGeometryRight.AddVertex(vertex0);
			m_pGeometryRight.AddVertex(vertex1);
			m_pGeometryRight.AddVertex(vertex2);
			m_pGeometryRight.AddVertex(vertex3);

			m_pGeometryRight.AddTriangleStripIndice(0);
			m_pGeometryRight.AddTriangleStripIndice(1);
			m_pGeometryRight.AddTriangleStripIndice(3);
			m_pGeometryRight.AddTriangleStripIndice(2);

			m_pGeometryRight.UpdatePtr();
        }

        public void Update()
        { }
        /// <summary>
        /// Binds the texture shared by both quads. Calling this before LoadFromFile dereferences
        /// null geometry.
        /// </summary>
        public void Display()
        {
            AppMain.application.Graphic.SetActiveTexture(m_pTexture);

            m_pGeometryLeft.Display();
            m_pGeometryRight.Display();
        }

        public void Dispose()
        { }
		
        public WWIIBackGround(Scene oScene, int iWWIIBackGround)
        {
            m_iActiveBackgroud = iWWIIBackGround;
            m_pScene = oScene;
        }
		
		private Geometry m_pGeometryLeft;
		private Geometry m_pGeometryRight;
		private Texture2D m_pTexture;
		private Scene m_pScene;
		private int m_iActiveBackgroud;
	}
	
	
	public struct Hero
	{
		public Hero(HeroId id, string power1, string power2, string name_id, string description_id, string texture_id, int starting_lvl)
	    {
	        this.id = id;
	        this.power1 = power1;
	        this.power2 = power2;
	        this.name_id = name_id;
	        this.description_id = description_id;
	        this.texture_id = texture_id;
	        this.starting_lvl = starting_lvl;
	    }
		
		public HeroId id;
		public string power1;
		public string power2;
		public string name_id;
		public string description_id;
		public string texture_id;
		public int starting_lvl;
	}
	
	public struct Mission
	{
		public Mission(eMissionDefinition id, string filename, string name_id, string description_id, string bilan_id, MissionType type, int xp_gain, int money_gain)
	    {
	        this.id = id;
	        this.filename = filename;
	        this.name_id = name_id;
	        this.description_id = description_id;
			this.bilan_id = bilan_id;
	        this.type = type;
	        this.xp_gain = xp_gain;
			this.money_gain = money_gain;
	    }
		
		public eMissionDefinition id;
		public string filename;
		public string name_id;
		public string description_id;
		public string bilan_id;
		public MissionType type;
		public int xp_gain;
		public int money_gain;
	}
	
	public class WWIIEnum 
	{
		public static string GAME_MODE = "GameType";
		public static string NORMAL_MODE = "CampaignSaveSlot";
		public static string ENDLESS_MODE = "EndlessSaveSlot";
		
		public static string[] oPowerTypeKey = { "PowerGunman1", "PowerGunman2", "PowerArtillery1", "PowerArtillery2", "PowerLogistic1", "PowerLogistic2" };
		
		/// <summary>
		/// Index 0 is the campaign slot key and index 1 the endless one. The strings are copied
		/// when the class initialises, so reassigning NORMAL_MODE or ENDLESS_MODE later does not
		/// change this array.
		/// </summary>
		public static string[] oGameModeString = { NORMAL_MODE, ENDLESS_MODE } ;
		
		/// <summary>
		/// Thirteen entries in HeroId order. Text and texture keys do not follow the id number:
		/// E_HERO_4 uses the 13 keys, E_HERO_7 the 04 keys, E_HERO_10 the 07 keys and E_HERO_13 the
		/// 10 keys.
		/// </summary>
		public static Hero[] oHeroTable = { 
			new Hero(HeroId.E_HERO_1, "Tap_Rifle", "SlideDown_MachineGun", "heroName01", "heroBackground01", "Hero1", 1),
			new Hero(HeroId.E_HERO_2, "LongPress_Frag", "SlideHorizontal_Mortar", "heroName02", "heroBackground02", "Hero2", 1),
			new Hero(HeroId.E_HERO_3, "Pinch_Napalm", "DoubleSlideDown_Helicopter", "heroName03", "heroBackground03", "Hero3", 1),
			
			new Hero(HeroId.E_HERO_4, "Tap_CallOfNinja", "SlideDown_Shuriken", "heroName13", "heroBackground13", "Hero13", 2),
			new Hero(HeroId.E_HERO_5, "LongPress_Molotov", "SlideHorizontal_Plane", "heroName05", "heroBackground05", "Hero5", 8),
			new Hero(HeroId.E_HERO_6, "Pinch_Gaz", "DoubleSlide_Mortar", "heroName06", "heroBackground06", "Hero6", 10),
			
			new Hero(HeroId.E_HERO_7, "Tap_ShotGun", "SlideDown_Frag", "heroName04", "heroBackground04", "Hero4", 6),
			new Hero(HeroId.E_HERO_8, "LongPress_Mortar", "SlideHorizontal_Mine", "heroName08", "heroBackground08", "Hero8", 19),
			new Hero(HeroId.E_HERO_9, "Pinch_Electricity", "DoubleSlide_Nuke", "heroName09", "heroBackground09", "Hero9", 22),
			
			new Hero(HeroId.E_HERO_10, "Tap_Tesla", "SlideDown_Gaz", "heroName07", "heroBackground07", "Hero7", 16),
			new Hero(HeroId.E_HERO_11, "LongPress_Helicopter", "SlideHorizontal_Napalm", "heroName11", "heroBackground11", "Hero11", 29),
			new Hero(HeroId.E_HERO_12, "Pinch_Trap", "DoubleSlide_ET", "heroName12", "heroBackground12", "Hero12", 34),
				
			new Hero(HeroId.E_HERO_13, "Tap_Rocket", "SlideDown_Tesla", "heroName10", "heroBackground10", "Hero10", 24)
			};

		/// <summary>
		/// Sixteen missions: four in campaign 1 and six each in campaigns 2 and 3. xp_gain and
		/// money_gain never decrease down the table, rising from 180/80 to 600/200.
		/// </summary>
		public static Mission[] oMissionTable = { 
			new Mission(eMissionDefinition.eC1M1, "Campagne1Mission1", "camp01MissionTitle01", "camp01MissionDescription01", "camp01MissionBilan01", MissionType.eMissionAccident, 180, 80),
			new Mission(eMissionDefinition.eC1M2, "Campagne1Mission2", "camp01MissionTitle02", "camp01MissionDescription02", "camp01MissionBilan02", MissionType.eMissionDefense, 180, 80),
			new Mission(eMissionDefinition.eC1M3, "Campagne1Mission3", "camp01MissionTitle03", "camp01MissionDescription03", "camp01MissionBilan03", MissionType.eMissionDefense, 240, 80),
			new Mission(eMissionDefinition.eC1M4, "Campagne1Mission4", "camp01MissionTitle04", "camp01MissionDescription04", "camp01MissionBilan04", MissionType.eMissionAttack, 300, 100),
			
			new Mission(eMissionDefinition.eC2M1, "Campagne2Mission1", "camp02MissionTitle01", "camp02MissionDescription01", "camp02MissionBilan01", MissionType.eMissionAttack, 300, 100),
			new Mission(eMissionDefinition.eC2M2, "Campagne2Mission2", "camp02MissionTitle02", "camp02MissionDescription02", "camp02MissionBilan02", MissionType.eMissionAttack, 300, 100),
			new Mission(eMissionDefinition.eC2M3, "Campagne2Mission3", "camp02MissionTitle03", "camp02MissionDescription03", "camp02MissionBilan03", MissionType.eMissionDefense, 360, 120),
			new Mission(eMissionDefinition.eC2M4, "Campagne2Mission4", "camp02MissionTitle04", "camp02MissionDescription04", "camp02MissionBilan04", MissionType.eMissionAccident, 360, 120),
			new Mission(eMissionDefinition.eC2M5, "Campagne2Mission5", "camp02MissionTitle05", "camp02MissionDescription05", "camp02MissionBilan05", MissionType.eMissionAccident, 420, 140),
			new Mission(eMissionDefinition.eC2M6, "Campagne2Mission6", "camp02MissionTitle06", "camp02MissionDescription06", "camp02MissionBilan06", MissionType.eMissionDefense, 420, 140),
			
		    new Mission(eMissionDefinition.eC3M1, "Campagne3Mission1", "camp03MissionTitle01", "camp03MissionDescription01", "camp03MissionBilan01", MissionType.eMissionAttack, 420, 140),
			new Mission(eMissionDefinition.eC3M2, "Campagne3Mission2", "camp03MissionTitle02", "camp03MissionDescription02", "camp03MissionBilan02", MissionType.eMissionAccident, 420, 140),
			new Mission(eMissionDefinition.eC3M3, "Campagne3Mission3", "camp03MissionTitle03", "camp03MissionDescription03", "camp03MissionBilan03", MissionType.eMissionDefense, 480, 160),
			new Mission(eMissionDefinition.eC3M4, "Campagne3Mission4", "camp03MissionTitle04", "camp03MissionDescription04", "camp03MissionBilan04", MissionType.eMissionAttack, 480, 160),
			new Mission(eMissionDefinition.eC3M5, "Campagne3Mission5", "camp03MissionTitle05", "camp03MissionDescription05", "camp03MissionBilan05", MissionType.eMissionDefense, 540, 180),
			new Mission(eMissionDefinition.eC3M6, "Campagne3Mission6", "camp03MissionTitle06", "camp03MissionDescription06", "camp03MissionBilan06", MissionType.eMissionAttack, 600, 200)
			};
		
		public static int iPVIncreaseForEndless = 10;
	}
}
