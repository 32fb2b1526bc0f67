/*
 * Runs the mission selection list for one campaign. Init parses the "MissionSelection" menu, moves
 * its window into the container, reads the "Save" settings and lays a transparent button over each
 * of six slot windows. SetCampaign fills the slots from the mission table, starting at the
 * campaign's first mission: four slots for eC1M1 and six otherwise. Pressing a slot records its
 * index and highlights it, releasing clears every highlight, and a full click fakes a press on
 * Play; GetSelectedMission then returns campaign plus slot. SetCampaign must follow Init, which
 * sets m_pDict and the slots.
 */
namespace HillsOfGloryPSM
{     
    using System;
    using Sce.PlayStation.Core;
    using Sce.PlayStation.Core.Input;
    using Sce.PlayStation.Core.Graphics;
    using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.UI;

	public class MissionSelectMenu : IDisposable
	{
		private UIScene													m_pUIScene;

		/// <summary>
		/// Six slots, filled in Init from "MissionSlot1" to "MissionSlot6". Slot index i stands for
		/// mission campaign + i.
		/// </summary>
		private Window[]												m_aMissionSlots = new Window[6];

		private eMissionDefinition										m_eCampaign;
		private int														m_iSelectedSlot;
		private UserSettings											m_pDict;

		private Container												m_pContainer;
		private Scene													m_pScene;
		private ResourceStringManager									m_pManager;
		private Window													m_pWindow = null;

		public MissionSelectMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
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
			m_pUIScene.ParseXMLMenu(new ResourceInfo("MissionSelection"));

			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("MissionSelection");
			m_pUIScene.RemoveWidget(m_pWindow);
			m_pContainer.AddWidget(m_pWindow);

			m_pDict = AppMain.application.UserSettingsMan.GetUserSettings("Save");


			m_iSelectedSlot = 0;

			m_aMissionSlots[0] = m_pWindow.GetWidgetAtPath<Window>("MissionSlot1");
			m_aMissionSlots[1] = m_pWindow.GetWidgetAtPath<Window>("MissionSlot2");
			m_aMissionSlots[2] = m_pWindow.GetWidgetAtPath<Window>("MissionSlot3");
			m_aMissionSlots[3] = m_pWindow.GetWidgetAtPath<Window>("MissionSlot4");
			m_aMissionSlots[4] = m_pWindow.GetWidgetAtPath<Window>("MissionSlot5");
			m_aMissionSlots[5] = m_pWindow.GetWidgetAtPath<Window>("MissionSlot6");

			for (int i = 0; i < 6; ++i)
			{
				// Each button covers its slot with zero back and over colours, so only the slot's
				// own art shows while the button catches the press, release and click.
				OneClickButton pButton = new OneClickButton();
				pButton.SetName("MissionButton");
				pButton.SetLocation(new Vector2(40.0f, 10.0f));
				pButton.SetSize(new Vector2(560.0f, 100.0f));
				pButton.SetBackColor(Vector4.Zero);
				pButton.SetOverColor(Vector4.Zero);
				pButton.SetClickDownCallback(HLightClick);
				pButton.SetClickReleaseCallback(ResetClick);
				pButton.SetCallback(MissionClick);

				// Because the button is a child of the slot window, HLightClick can find the slot
				// from the sender's parent name.
				m_aMissionSlots[i].AddWidget(pButton);
			}
		}

		public Button GetValidateButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>("Play");
		}

		public Button GetMainMenuButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>("Back");
		}

        public void SetCampaign(eMissionDefinition eMission)
        {
			m_eCampaign = eMission;

			// eC1M1 has four missions, so slots 5 and 6 are hidden and disabled for it. Any other
			// campaign uses all six.
			int iNbMission = (eMission == eMissionDefinition.eC1M1) ? 4 : 6;
			m_aMissionSlots[4].SetVisible(eMission != eMissionDefinition.eC1M1);
			m_aMissionSlots[4].SetEnabled(eMission != eMissionDefinition.eC1M1);
			m_aMissionSlots[5].SetVisible(eMission != eMissionDefinition.eC1M1);
			m_aMissionSlots[5].SetEnabled(eMission != eMissionDefinition.eC1M1);

			for (int i = 0; i < iNbMission; ++i)
			{
				// Set Name of Mission
				m_aMissionSlots[i].GetWidgetAtPath<Label>("MissionTitle").SetText(WWIIEnum.oMissionTable[Convert.ToInt32(eMission) + i].name_id);

				// Keys use the absolute mission index: if the campaign's value were 6, slot 2
				// would read "CompletedMission8". Completed missions show the stamp and draw their
				// numbers at half alpha.
				bool bIsCompleted = m_pDict.GetBoolByName("CompletedMission" + (Convert.ToInt32(eMission) + i).ToString());
				m_aMissionSlots[i].GetWidgetAtPath("SuccessStamp").SetVisible(bIsCompleted);
				m_aMissionSlots[i].GetWidgetAtPath("NumberMission").SetAlpha(bIsCompleted ? 0.5f : 1.0f);
				m_aMissionSlots[i].GetWidgetAtPath("NumberMissionHighlight").SetAlpha(bIsCompleted ? 0.5f : 1.0f);

			}
        }

		public eMissionDefinition GetSelectedMission()
		{
			// Enum arithmetic: the selected slot is an offset from the campaign's first mission.
			return (eMissionDefinition)(m_eCampaign + m_iSelectedSlot);
		}

		public void ResetClick(Widget pSender)
		{
			// Uses the same four-or-six count as SetCampaign, so only shown slots are touched.
			// Each slot gets back the plain title colour, separators and number that HLightClick
			// swapped out.
			int iSlotSize = (m_eCampaign == eMissionDefinition.eC1M1) ? 4 : 6;
			for (int i = 0; i < iSlotSize; ++i)
			{
				m_aMissionSlots[i].GetWidgetAtPath<Widget>("Stamp").SetVisible(false);
				m_aMissionSlots[i].GetWidgetAtPath<Label>("MissionTitle").SetTextColor(new Vector4(0.0f, 0.0f, 0.0f, 1.0f));

				m_aMissionSlots[i].GetWidgetAtPath<Widget>("SeparatorHigh").SetVisible(true);
				m_aMissionSlots[i].GetWidgetAtPath<Widget>("SeparatorDown").SetVisible(true);

				m_aMissionSlots[i].GetWidgetAtPath<Widget>("SeparatorHighHighlight").SetVisible(false);
				m_aMissionSlots[i].GetWidgetAtPath<Widget>("SeparatorDownHighlight").SetVisible(false);

				m_aMissionSlots[i].GetWidgetAtPath<Widget>("NumberMission").SetVisible(true);
				m_aMissionSlots[i].GetWidgetAtPath<Widget>("NumberMissionHighlight").SetVisible(false);
			}
		}

		public void HLightClick(Widget pSender)
		{
			// A parent name that matches no slot leaves the previous selection in place.
			string ActualWidgetName = pSender.GetParent().GetName();
			if(ActualWidgetName == "MissionSlot1")
				m_iSelectedSlot = 0;
			else if(ActualWidgetName == "MissionSlot2")
				m_iSelectedSlot = 1;
			else if(ActualWidgetName == "MissionSlot3")
				m_iSelectedSlot = 2;
			else if(ActualWidgetName == "MissionSlot4")
				m_iSelectedSlot = 3;
			else if(ActualWidgetName == "MissionSlot5")
				m_iSelectedSlot = 4;
			else if(ActualWidgetName == "MissionSlot6")
				m_iSelectedSlot = 5;

			Window pActiveWindow = m_aMissionSlots[m_iSelectedSlot];

			pActiveWindow.GetWidgetAtPath<Widget>("Stamp").SetVisible(true);
			pActiveWindow.GetWidgetAtPath<Label>("MissionTitle").SetTextColor(Vector4.One);

			pActiveWindow.GetWidgetAtPath<Widget>("SeparatorHigh").SetVisible(false);
			pActiveWindow.GetWidgetAtPath<Widget>("SeparatorDown").SetVisible(false);

			pActiveWindow.GetWidgetAtPath<Widget>("SeparatorHighHighlight").SetVisible(true);
			pActiveWindow.GetWidgetAtPath<Widget>("SeparatorDownHighlight").SetVisible(true);

			pActiveWindow.GetWidgetAtPath<Widget>("NumberMission").SetVisible(false);
			pActiveWindow.GetWidgetAtPath<Widget>("NumberMissionHighlight").SetVisible(true);
		}

		public void MissionClick(Widget pSender)
		{
			// Tapping a slot acts like Play, with m_iSelectedSlot already set by the press
			// callback.
			GetValidateButton().FakeClick();
		}

		public void Dispose()
		{

		}


	};
}
