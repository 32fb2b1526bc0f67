using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// Root menu container: its children are pages, one active at a time (the first added until another is chosen),
	// plus at most one modal popup drawn over the page and taking every touch while shown.
	// SwitchWidget slides the new page in from the right while the old one leaves to the left.
	public class ContainerWithTransition : Container
	{
		private const float			F_SWITCH_DURATION	= 0.3f;

		public delegate void OnSwitchCallback(Widget pNextWidget, string sWidgetName);

		private Widget				m_pActiveWidget;
		private Widget				m_pPreviousWidget;
		private Window				m_pPopup;
		private OnSwitchCallback	m_oOnSwitchCallback;
		private BasicTransition		m_pTransition;
		private float				m_fProgress;

		public ContainerWithTransition()
		{
			// Progress 1 is the steady state: the active page sits at offset 0 and no previous
			// page is drawn.
			m_fProgress = 1.0f;
		}

		public override void AddWidget(Widget pWidget)
		{
			base.AddWidget(pWidget);
			// The first page added becomes active without any callback.
			if (m_pActiveWidget == null)
				m_pActiveWidget = pWidget;
		}

		public void SetOnSwitchCallback(OnSwitchCallback oCallback)
		{
			m_oOnSwitchCallback = oCallback;
		}

		public void SetDisplayBackGround(bool bDisplay)
		{
			m_DisplayBackground = bDisplay;
		}

		// Shows the page at once
		public void SetActiveWidget(Widget pWidget)
		{
			// Any running slide is cut off first, so at most two pages are ever drawn.
			EndTransition();
			m_pActiveWidget = pWidget;
			if (m_oOnSwitchCallback != null)
				m_oOnSwitchCallback(pWidget, pWidget.GetName());
		}

		// Shows the page with the slide; it takes the touches at once
		public void SwitchWidget(Widget pWidget)
		{
			if (pWidget == m_pActiveWidget)
				return;
			Widget pPrevious = m_pActiveWidget;
			// The callback fires at once, before the slide starts. With no previous page the
			// switch is instant.
			SetActiveWidget(pWidget);
			if (pPrevious == null)
				return;

			m_pPreviousWidget = pPrevious;
			m_fProgress = 0.0f;
			// Progress goes from 0 to 1 over F_SWITCH_DURATION; SetProgress clamps overshoot at 1.
			m_pTransition = new FloatLerpTransition(0.0f, 1.0f, SetProgress, F_SWITCH_DURATION);
			// Completion drops the previous page and the transition.
			m_pTransition.SetOnTransitionCompleteCallBack(EndTransition);
			m_pTransition.Start();
		}

		public void ShowPopup(Window pPopup)
		{
			m_pPopup = pPopup;
		}

		public void HidePopup()
		{
			m_pPopup = null;
		}

		private void SetProgress(float fProgress)
		{
			m_fProgress = Math.Min(fProgress, 1.0f);
		}

		private void EndTransition()
		{
			m_pTransition = null;
			m_pPreviousWidget = null;
			m_fProgress = 1.0f;
		}

		public override void Update()
		{
			// Every child is updated, including pages that are not shown.
			base.Update();
			if (m_pTransition != null)
				m_pTransition.Update();
		}

		public override void DispatchDraw()
		{
			BaseGraphicsDevice pGraphic = AppMain.application.Graphic;
			Matrix4 mOldModelViewMatrix = pGraphic.GetModelViewMatrix();
			Matrix4 mContainerMatrix = mOldModelViewMatrix * Matrix4.Translation(new Vector3(GetLocation() + GetOffset(), 0.0f));
			float fWidth = GetSize().X;

			if (m_pPreviousWidget != null && m_pPreviousWidget.IsVisible())
			{
				// The old page moves from 0 to -width and the new one from +width to 0. With width
				// 960 and progress 0.25, the old page is at -240 and the new one at 720.
				pGraphic.SetModelViewMatrix(mContainerMatrix * Matrix4.Translation(new Vector3(-fWidth * m_fProgress, 0.0f, 0.0f)));
				m_pPreviousWidget.Draw();
			}
			if (m_pActiveWidget != null && m_pActiveWidget.IsVisible())
			{
				pGraphic.SetModelViewMatrix(mContainerMatrix * Matrix4.Translation(new Vector3(fWidth * (1.0f - m_fProgress), 0.0f, 0.0f)));
				m_pActiveWidget.Draw();
			}
			if (m_pPopup != null && m_pPopup.IsVisible())
			{
				// The popup is drawn last and unshifted, over both pages.
				pGraphic.SetModelViewMatrix(mContainerMatrix);
				m_pPopup.Draw();
			}
			pGraphic.SetModelViewMatrix(mOldModelViewMatrix);
		}

		internal override Widget GetWidgetAt(Vector2 vPosition)
		{
			if (!IsEnabled() || !IsVisible())
				return null;
			// While a popup is shown it gets every touch, even when it returns null. The page
			// sliding out never gets touches.
			if (m_pPopup != null)
				return m_pPopup.GetWidgetAt(vPosition);
			if (m_pActiveWidget != null)
				return m_pActiveWidget.GetWidgetAt(vPosition);
			return null;
		}
	}
}
