using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using HillsOfGloryPSM.Input;

namespace HillsOfGloryPSM
{
	// A stage's UI: the widget trees read from menu XML files, drawn and updated together, fed with the touches.
	//
	// Menu XML (ParseXMLMenu): <Menu> holds one or more <Widget> trees; each tree is added to the scene and
	// addressed by names from its top widget ("Root.MainMenu.Play"). Attributes of <Widget>, applied in this order:
	//   Type       class name in namespace HillsOfGloryPSM (parameterless constructor; not LifeGauge): Widget, Container,
	//              ContainerWithTransition, Window, Button, OneClickButton, AnimatedButton, OnOffButton, Label,
	//              ConcentricLoadingWidget, Credits, ScrollableContainer. Only containers may hold child <Widget>s.
	//   Name       name in the path
	//   Location   "x,y": bottom-left corner relative to the parent, 640x960 portrait space, y up
	//   Size       "w,h"
	//   Visible, Enabled   "true"/"false" (default true). Hidden or disabled widgets, and those inside them, are not touched.
	//   BackColor  "r,g,b,a" in 0..1 (default 1,1,1,1). A widget is drawn as a quad of this colour (textured if Texture is
	//              given), Labels excepted: give pure containers BackColor="0,0,0,0".
	//   Texture    texture resource name, through the scene's TextureBank (on a Button: its normal texture)
	//   PressedTexture (Button), OffTexture (OnOffButton)
	//   Link       Button: path of a page ("Root.Stats") that a tap shows in its ContainerWithTransition (the menu
	//              navigation that no stage code makes)
	//   Text       KitLocalisation key (Button, Label)
	// Touches go to the topmost enabled, visible widget under the finger: later siblings are on top; in a ContainerWithTransition
	// only the shown popup, else the active page, is touched. A decoration lying over a button needs Enabled="false".
	public class UIScene : ITouchDetector
	{
		/// <summary>
		/// The stage's UI scene. Its widgets are drawn in list order, and hit tests run in reverse,
		/// so the widget added last is both on top and touched first.
		/// </summary>
		private ResourceStringManager	m_pResourceStringManager;
		private Scene					m_pScene;
		private FontTextManager			m_pFontTextManager;
		private List<Widget>			m_oWidgets;
		private List<InputTouchData>	m_oPendingTouches;
		private Widget					m_pPressedWidget;
		private Vector2					m_vLastTouchPosition;
		private bool					m_bEnabled;

		public UIScene(ResourceStringManager pResourceStringManager, Scene pScene)
		{
			m_pResourceStringManager	= pResourceStringManager;
			m_pScene					= pScene;
			m_pFontTextManager			= new FontTextManager(pResourceStringManager, pScene);
			m_oWidgets					= new List<Widget>();
			m_oPendingTouches			= new List<InputTouchData>();
			m_bEnabled					= false;
			AppMain.application.Input.RegisterTouchDetector(this);
		}

		public void Dispose()
		{
			// The scene unregisters before disposing its widgets, so no touch is queued for a
			// widget already disposed.
			AppMain.application.Input.UnregisterTouchDetector(this);
			foreach (Widget pWidget in m_oWidgets)
				pWidget.Dispose();
			m_oWidgets.Clear();
			m_pPressedWidget = null;
			m_pFontTextManager.Dispose();
		}

		public void ParseXMLMenu(ResourceInfo oMenuInfo)
		{
			XmlDocument oDocument = new XmlDocument();
			oDocument.Load(oMenuInfo.GetFullPath());
			foreach (XmlNode oNode in oDocument.DocumentElement.ChildNodes)
			{
				XmlElement oElement = oNode as XmlElement;
				if (oElement != null && oElement.Name == "Widget")
				{
					Widget pWidget = ParseWidget(oElement);
					if (pWidget != null)
						AddWidgetToScene(pWidget);
				}
			}
		}

		private Widget ParseWidget(XmlElement oElement)
		{
			string sType = oElement.GetAttribute("Type");
			// Widget types are looked up by name in the Widget assembly. An unknown or non-widget
			// type is logged and its whole subtree is skipped.
			Type oType = typeof(Widget).Assembly.GetType("HillsOfGloryPSM." + sType);
			if (oType == null || !typeof(Widget).IsAssignableFrom(oType))
			{
				SLogger.Error(LogCategory.E_MENU, "UIScene: unknown widget type '" + sType + "' for " + oElement.GetAttribute("Name"));
				return null;
			}

			Widget pWidget = (Widget)Activator.CreateInstance(oType);
			Button pButton = pWidget as Button;
			Label pLabel = pWidget as Label;

			pWidget.SetUIScene(this);
			pWidget.SetName(oElement.GetAttribute("Name"));
			if (oElement.HasAttribute("Location"))
				pWidget.SetLocation(ParseVector2(oElement.GetAttribute("Location")));
			if (oElement.HasAttribute("Size"))
				pWidget.SetSize(ParseVector2(oElement.GetAttribute("Size")));
			if (oElement.HasAttribute("Visible"))
				pWidget.SetVisible(bool.Parse(oElement.GetAttribute("Visible")));
			if (oElement.HasAttribute("Enabled"))
				pWidget.SetEnabled(bool.Parse(oElement.GetAttribute("Enabled")));
			if (oElement.HasAttribute("BackColor"))
				pWidget.SetBackColor(ParseVector4(oElement.GetAttribute("BackColor")));
			if (oElement.HasAttribute("Texture"))
			{
				Sce.PlayStation.Core.Graphics.Texture2D pTexture = GetTexture(oElement.GetAttribute("Texture"));
				if (pButton != null)
					pButton.SetNormalTexture(pTexture);
				else
					pWidget.SetBackgroundTexture(pTexture);
			}

			if (pButton != null)
			{
				if (oElement.HasAttribute("PressedTexture"))
					pButton.SetPressedTexture(GetTexture(oElement.GetAttribute("PressedTexture")));
				if (oElement.HasAttribute("OffTexture") && pButton is OnOffButton)
					(pButton as OnOffButton).SetOffStateTexture(GetTexture(oElement.GetAttribute("OffTexture")));
				if (oElement.HasAttribute("Text"))
					pButton.SetText(oElement.GetAttribute("Text"));
				if (oElement.HasAttribute("Link"))
				{
					string sLink = oElement.GetAttribute("Link");
					// The link is resolved at tap time, not parse time. The container path is
					// everything before the last dot: "Root.Stats" switches page "Root.Stats"
					// inside "Root".
					pButton.SetCallback(delegate(Widget pSender) { GetWidgetAtPath<ContainerWithTransition>(sLink.Substring(0, sLink.LastIndexOf('.'))).SwitchWidget(GetWidgetAtPath(sLink)); });
				}
			}

			if (pLabel != null && oElement.HasAttribute("Text"))
				pLabel.SetText(oElement.GetAttribute("Text"));

			// Init runs after the attributes are applied but before the children are added.
			pWidget.Init();

			foreach (XmlNode oNode in oElement.ChildNodes)
			{
				XmlElement oChild = oNode as XmlElement;
				if (oChild != null && oChild.Name == "Widget")
				{
					Widget pChild = ParseWidget(oChild);
					if (pChild != null)
						((Container)pWidget).AddWidget(pChild);
				}
			}
			return pWidget;
		}

		private Sce.PlayStation.Core.Graphics.Texture2D GetTexture(string sName)
		{
			return m_pScene.GetTextureBank().GetTexture(new ResourceInfo(sName));
		}

		private static float ParseFloat(string sValue)
		{
			// InvariantCulture makes "0.5" parse the same on locales that use a decimal comma.
			return float.Parse(sValue.Trim(), CultureInfo.InvariantCulture);
		}

		private static Vector2 ParseVector2(string sValue)
		{
			string[] aValues = sValue.Split(',');
			// At least two comma-separated values are needed and extra ones are ignored.
			// ParseVector4 below needs four.
			return new Vector2(ParseFloat(aValues[0]), ParseFloat(aValues[1]));
		}

		private static Vector4 ParseVector4(string sValue)
		{
			string[] aValues = sValue.Split(',');
			return new Vector4(ParseFloat(aValues[0]), ParseFloat(aValues[1]), ParseFloat(aValues[2]), ParseFloat(aValues[3]));
		}

		public void AddWidgetToScene(Widget pWidget)
		{
			m_oWidgets.Add(pWidget);
			pWidget.JoinUIScene(this);
		}

		public void RemoveWidget(Widget pWidget)
		{
			m_oWidgets.Remove(pWidget);
		}

		public Widget GetWidgetAtPath(string sPath)
		{
			int iDot = sPath.IndexOf('.');
			string sName = (iDot < 0) ? sPath : sPath.Substring(0, iDot);
			// The search runs from the last added widget, so a newer top-level widget with the
			// same name hides an older one. A name match that isn't a container stops the search
			// with null.
			for (int i = m_oWidgets.Count - 1; i >= 0; i--)
			{
				if (m_oWidgets[i].GetName() != sName)
					continue;
				if (iDot < 0)
					return m_oWidgets[i];
				Container pContainer = m_oWidgets[i] as Container;
				if (pContainer != null)
					return pContainer.GetWidgetAtPath(sPath.Substring(iDot + 1));
				break;
			}
			SLogger.Warning(LogCategory.E_MENU, "UIScene: no widget at path " + sPath);
			return null;
		}

		public T GetWidgetAtPath<T>(string sPath) where T : Widget
		{
			return GetWidgetAtPath(sPath) as T;
		}

		public void SetEnabled(bool bEnabled)
		{
			m_bEnabled = bEnabled;
		}

		// Applies the touches of this frame (first finger only), then updates the widgets
		public void Update()
		{
			// The list is swapped out, so this frame's touches are applied once. Touches arriving
			// meanwhile wait for the next Update.
			List<InputTouchData> oTouches = m_oPendingTouches;
			m_oPendingTouches = new List<InputTouchData>();
			if (m_bEnabled && oTouches.Count > 0)
				HandleTouch(oTouches[0]);

			for (int i = 0; i < m_oWidgets.Count; i++)
				m_oWidgets[i].Update();
		}

		private void HandleTouch(InputTouchData oTouch)
		{
			// Adding half a pixel samples the pixel centre before converting into UI space.
			Vector2 vPosition = AppMain.application.Graphic.FromScreen(new Vector2(oTouch.X, oTouch.Y) + Vector2.One * 0.5f);
			Widget pWidget = m_pPressedWidget;
			switch (oTouch.Status)
			{
				case TouchStatus.Down:
					// A second Down while a widget is held is ignored, so one press is tracked at
					// a time.
					if (pWidget == null)
					{
						m_pPressedWidget = GetWidgetAt(vPosition);
						if (m_pPressedWidget != null)
							m_pPressedWidget.ClickDown(vPosition);
					}
					break;
				case TouchStatus.Move:
					if (pWidget != null)
						pWidget.MouseDrag(m_vLastTouchPosition, vPosition);
					break;
				case TouchStatus.Up:
					// The pressed widget is cleared before ClickUp, so a callback run by ClickUp
					// starts from a free state.
					m_pPressedWidget = null;
					if (pWidget != null)
						pWidget.ClickUp(vPosition);
					break;
			}
			// The drag delta is measured from the last touch handled. Touches dropped while the
			// scene is disabled don't update it.
			m_vLastTouchPosition = vPosition;
		}

		// The topmost widget under the position: the widgets added last are on top
		private Widget GetWidgetAt(Vector2 vPosition)
		{
			for (int i = m_oWidgets.Count - 1; i >= 0; i--)
			{
				Widget pWidget = m_oWidgets[i].GetWidgetAt(vPosition);
				if (pWidget != null)
					return pWidget;
			}
			return null;
		}

		public void DisplayScene()
		{
			BaseGraphicsDevice pGraphic = AppMain.application.Graphic;
			Matrix4 mOldModelViewMatrix = pGraphic.GetModelViewMatrix();
			// Identity model-view draws the widgets in UI space whatever camera the stage set. The
			// old matrix is restored afterwards.
			pGraphic.SetModelViewMatrix(Matrix4.Identity);
			for (int i = 0; i < m_oWidgets.Count; i++)
			{
				if (m_oWidgets[i].IsVisible())
					m_oWidgets[i].Draw();
			}
			pGraphic.SetModelViewMatrix(mOldModelViewMatrix);
		}

		// Called by the InputManager each frame, before the stage's update; kept for Update
		bool ITouchDetector.Update(List<InputTouchData> oTouches)
		{
			// A copy is kept, so later changes to the caller's list don't reach the pending
			// touches.
			m_oPendingTouches = new List<InputTouchData>(oTouches);
			return true;
		}

		void ITouchDetector.Term()
		{
			m_oPendingTouches.Clear();
		}

		public FontTextManager GetFontTextManager()
		{
			return m_pFontTextManager;
		}

		public ResourceStringManager GetResourceStringManager()
		{
			return m_pResourceStringManager;
		}

		public TilesBank GetUITileBank()
		{
			return m_pScene.GetTilesBank();
		}
	}
}
