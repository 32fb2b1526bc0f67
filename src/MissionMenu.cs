/*
 * Builds the mission briefing window and fills it in for a chosen mission. Init parses the
 * "MissionIntro" menu, takes its "Mission" window out of the UI scene and adds it to the given
 * container. Every other method reads that window, so Init must run first. SetMissionDescription
 * looks the mission up in the shared mission table, then shows its description and a single
 * pictogram for its type.
 */
namespace HillsOfGloryPSM
{     
	using System;
	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Input;
	using Sce.PlayStation.Core.Graphics;
	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.UI;

	public class MissionMenu : IDisposable
	{
		private UIScene													m_pUIScene;
		private Container												m_pContainer;
		private Scene													m_pScene;
		private ResourceStringManager									m_pManager;
		private Window													m_pWindow = null;

		public MissionMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
		{
			m_pUIScene = pUIScene;
			m_pManager = pManager;
			m_pContainer = pContainer;
			m_pScene = pScene;
		}

		public Window GetWindow()
		{
			return m_pWindow;
		}

		public void Init()
		{
			m_pUIScene.ParseXMLMenu(new ResourceInfo("MissionIntro"));

			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("Mission");
			// Removing the window before adding it moves it into the container rather than leaving
			// it in the UI scene as well.
			m_pUIScene.RemoveWidget(m_pWindow);
			m_pContainer.AddWidget(m_pWindow);
		}

		public Button GetValidateButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>("Play");
		}

		public Button GetMainMenuButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>("Back");
		}

		public void SetMissionDescription(eMissionDefinition eMission)
		{
			Label pLabelDesc = m_pWindow.GetWidgetAtPath<Label>("MissionDesc");
			// The enum's integer value is used as the table index, so the enum order must match
			// the table's. The label gets the description id as its text.
			string sDescriptionId = WWIIEnum.oMissionTable[Convert.ToInt32(eMission)].description_id;
			pLabelDesc.SetText(sDescriptionId);

			// A type other than these three leaves the pictograms as they were.
			switch (WWIIEnum.oMissionTable[Convert.ToInt32(eMission)].type)
			{
				case (MissionType.eMissionAccident):
					{
						m_pWindow.GetWidgetAtPath("PictoAccident").SetVisible(true);
						m_pWindow.GetWidgetAtPath("PictoDefense").SetVisible(false);
						m_pWindow.GetWidgetAtPath("PictoAttack").SetVisible(false);
					}
					break;
				case (MissionType.eMissionDefense):
					{
						m_pWindow.GetWidgetAtPath("PictoAccident").SetVisible(false);
						m_pWindow.GetWidgetAtPath("PictoDefense").SetVisible(true);
						m_pWindow.GetWidgetAtPath("PictoAttack").SetVisible(false);
					}
					break;
				case (MissionType.eMissionAttack):
					{
						m_pWindow.GetWidgetAtPath("PictoAccident").SetVisible(false);
						m_pWindow.GetWidgetAtPath("PictoDefense").SetVisible(false);
						m_pWindow.GetWidgetAtPath("PictoAttack").SetVisible(true);
					}
					break;
			}
		}

		public void Dispose()
		{

		}


	};
}
