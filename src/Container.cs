/*
 * Children are kept in an ordered list. AddWidget sets the child's parent and, if the container
 * already belongs to a UI scene, joins the child to it; SetUIScene passes a later scene down to
 * every child. Update and Dispose reach every child. Drawing skips hidden children and runs in add
 * order. Touch lookup requires the container to be enabled and visible, and asks the children from
 * last to first, so the first hit wins.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// A widget holding child widgets placed relative to it; children are found by dotted name paths ("Campaigns.Buy2").
	public class Container : Widget
	{
		protected List<Widget>	m_oChildren;

		public Container()
		{
			m_oChildren = new List<Widget>();
		}

		public virtual void AddWidget(Widget pWidget)
		{
			pWidget.SetParent(this);
			m_oChildren.Add(pWidget);
			if (GetUIScene() != null)
				pWidget.JoinUIScene(GetUIScene());
		}

		public override void SetUIScene(UIScene pUIScene)
		{
			base.SetUIScene(pUIScene);
			for (int i = 0; i < m_oChildren.Count; i++)
				m_oChildren[i].JoinUIScene(pUIScene);
		}

		public override void Update()
		{
			for (int i = 0; i < m_oChildren.Count; i++)
				m_oChildren[i].Update();
		}

		public override void Draw()
		{
			base.Draw();
			DispatchDraw();
		}

		// Draws the visible children in the container's space, in the order they were added
		public virtual void DispatchDraw()
		{
			BaseGraphicsDevice pGraphic = AppMain.application.Graphic;
			Matrix4 mOldModelViewMatrix = pGraphic.GetModelViewMatrix();
			// Children are placed by the container's location plus its scroll offset. The previous
			// matrix is saved and set back directly rather than through the push/pop stack.
			pGraphic.SetModelViewMatrix(mOldModelViewMatrix * Matrix4.Translation(new Vector3(GetLocation() + GetOffset(), 0.0f)));
			for (int i = 0; i < m_oChildren.Count; i++)
			{
				if (m_oChildren[i].IsVisible())
					m_oChildren[i].Draw();
			}
			pGraphic.SetModelViewMatrix(mOldModelViewMatrix);
		}

		// Shift of the children inside the container (scrolling)
		public virtual Vector2 GetOffset()
		{
			return Vector2.Zero;
		}

		// The last added child is on top
		internal override Widget GetWidgetAt(Vector2 vPosition)
		{
			if (!IsEnabled() || !IsVisible())
				return null;
			for (int i = m_oChildren.Count - 1; i >= 0; i--)
			{
				Widget pWidget = m_oChildren[i].GetWidgetAt(vPosition);
				if (pWidget != null)
					return pWidget;
			}
			return null;
		}

		public Widget GetWidgetAtPath(string sPath)
		{
			Widget pWidget = this;
			// A missing name, or a non-container partway along the path, ends the walk with a
			// warning and null. When names repeat, the first child added with that name is taken.
			foreach (string sName in sPath.Split('.'))
			{
				Container pContainer = pWidget as Container;
				pWidget = (pContainer != null) ? pContainer.GetChild(sName) : null;
				if (pWidget == null)
				{
					SLogger.Warning(LogCategory.E_MENU, "No widget at path " + sPath + " in " + GetName());
					return null;
				}
			}
			return pWidget;
		}

		public T GetWidgetAtPath<T>(string sPath) where T : Widget
		{
			return GetWidgetAtPath(sPath) as T;
		}

		private Widget GetChild(string sName)
		{
			foreach (Widget pWidget in m_oChildren)
			{
				if (pWidget.GetName() == sName)
					return pWidget;
			}
			return null;
		}

		public override void Dispose()
		{
			foreach (Widget pWidget in m_oChildren)
				pWidget.Dispose();
			m_oChildren.Clear();
			base.Dispose();
		}
	}
}
