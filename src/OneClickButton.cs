/*
 * A Button that adds optional press and release callbacks, each receiving the button itself.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class OneClickButton : Button
    {
        private ClickDelegateHandler m_oClickDownDelegate;
        private ClickDelegateHandler m_oClickReleaseDelegate;
        public OneClickButton()
        {
        }
        public void SetClickDownCallback(ClickDelegateHandler oClickDelegate)
        {
            m_oClickDownDelegate = oClickDelegate;
        }
        public void SetClickReleaseCallback(ClickDelegateHandler oClickDelegate)
        {
            m_oClickReleaseDelegate = oClickDelegate;
        }

        protected override void OnClickDown(MouseButtons eMouseButtons, Vector2 vPosition)
        {
            base.OnClickDown(eMouseButtons, vPosition);
            // The press callback runs after the base handling, and only when the press position
            // lies over the button.
            if (IsMouseOver(vPosition) && m_oClickDownDelegate != null)
                m_oClickDownDelegate(this);
        }
        protected override void OnClickUp(MouseButtons eMouseButtons, Vector2 vPosition)
        {
            // The release callback runs before the base handling and without a position check, so
            // it fires even when the finger is lifted outside the button.
            if (m_oClickReleaseDelegate != null)
                m_oClickReleaseDelegate(this);
            base.OnClickUp(eMouseButtons, vPosition);
        }
    }
}
