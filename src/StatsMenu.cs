/*
 * Builds and fills a stats window from the "Stats" XML menu layout. Init parses the layout, moves
 * its window into the given container and plays the "Money" sound. Every setter and
 * GetValidateButton reads that window, so Init must run first. The setters find widgets by path to
 * show score, weak and strong gains and totals, an experience gauge and grade badges taken from
 * the scene's texture bank.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	public class StatsMenu : IDisposable
	{
		private UIScene m_pUIScene;
		//Widgets
		private ContainerWithTransition m_pContainer;
		private Scene m_pScene;
		private ResourceStringManager m_pManager;
		private Window m_pWindow;
	
		public StatsMenu(ResourceStringManager pManager, Container pContainer, Scene pScene, UIScene pUIScene)
		{
			m_pUIScene = pUIScene;
			m_pManager = pManager;
			m_pContainer = pContainer as ContainerWithTransition;
			m_pScene = pScene;
		}
		
		public Widget GetWindow()
		{
			return m_pWindow;
		}
		
		public void Init()
		{
			m_pUIScene.ParseXMLMenu (new ResourceInfo("Stats"));
			m_pWindow = m_pUIScene.GetWidgetAtPath<Window>("Stats");
			// The window is detached from the UI scene before being added to the container, so the
			// container holds it instead.
			m_pUIScene.RemoveWidget(m_pWindow);
			m_pContainer.AddWidget(m_pWindow);
			
			AppMain.application.GetSoundEngine().PlaySound("Money");
		}
		
		public Button GetValidateButton()
		{
			return m_pWindow.GetWidgetAtPath<Button>("Ok");		
		}
		
		public void SetTitle(string sTitle)
		{
			m_pWindow.GetWidgetAtPath<Label>("HeaderText").SetText(sTitle);
		}
		
		public void SetDescription(string sDescription)
		{
			m_pWindow.GetWidgetAtPath<Label>("MissionDescription").SetText(sDescription);
		}
		
		public void SetScore(int iScore)
		{
			m_pWindow.GetWidgetAtPath<Label>("Score").SetText(iScore.ToString());
		}
		
		public void SetWeakGain(int iWeakGain)
		{
			// Gains get a leading plus, so 3 shows as "+3", while totals are written bare.
			m_pWindow.GetWidgetAtPath<Label>("WeakWindow.GainLabel").SetText("+" + iWeakGain.ToString());
		}
		
		public void SetWeakTotal(int iWeakTotal)
		{
			m_pWindow.GetWidgetAtPath<Label>("WeakWindow.TotalLabel").SetText(iWeakTotal.ToString());
		}
		
		public void SetStrongGain(int iStrongGain)
		{
			m_pWindow.GetWidgetAtPath<Label>("StrongWindow.GainLabel").SetText("+" + iStrongGain.ToString());
		}
		
		public void SetStrongTotal(int iStrongTotal)
		{
			m_pWindow.GetWidgetAtPath<Label>("StrongWindow.TotalLabel").SetText(iStrongTotal.ToString());
		}
		
		public void SetXPPercentage(float fPercentage)
		{
			Widget	pBar = m_pWindow.GetWidgetAtPath ("XPGaugeFill");
			// Width and left edge both follow the fraction: 0.5 gives width 256 at x 126, and 1
			// gives width 512 at x 65.
			pBar.SetSize(new Vector2(512.0f*fPercentage, 64.0f));
			pBar.SetLocation(new Vector2(187.0f- fPercentage*122.0f, 175.0f));
		}
		
		public void SetGrade(int iPlayerLvl)
		{
			// Levels below 10 get a leading zero, so level 7 names the texture "Grade07".
			string sLvl = (iPlayerLvl < 10?"0":"")+iPlayerLvl.ToString();
			// Any level above 10 reuses the "Grade10" texture.
			if(iPlayerLvl > 10)
			{
				m_pWindow.GetWidgetAtPath("CurrentGrade").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo("Grade10")));
			}else{
				m_pWindow.GetWidgetAtPath("CurrentGrade").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo("Grade"+sLvl)));	
			}
			
			// The next badge shows level plus one, so level 9 shows "Grade10". At level 10 or
			// above the badge is hidden.
			if(iPlayerLvl < 10)
			{
				iPlayerLvl ++;
				sLvl  = (iPlayerLvl < 10?"0":"")+iPlayerLvl.ToString();
				m_pWindow.GetWidgetAtPath("NextGrade").SetBackgroundTexture(m_pScene.GetTextureBank().GetTexture(new ResourceInfo("Grade"+sLvl)));
			}
			else
			{
				m_pWindow.GetWidgetAtPath("NextGrade").SetVisible(false);
			}
		}
		
		public void Dispose()
		{
		}
	}
}
