/*
 * Hands a menu window's "Back" button to its caller once Init has found it. The money getters
 * always return "0", Update always returns false, and Hide and Dispose do nothing.
 */
namespace HillsOfGloryPSM
{     
	using System;
    using Sce.PlayStation.Core;
    using Sce.PlayStation.Core.Input;
    using Sce.PlayStation.Core.Graphics;
    using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.UI;


	public class PromoCodesMenu : IDisposable
	{
		private Button m_pBackButton;

		public void Hide()
		{
		}

		public string GetWeakMoney()
		{
			return "0";
		}

		public bool Update()
		{
			return false;
		}

		public string GetStrongMoney()
		{
			return "0";
		}

        #region IDisposable Members

        public void Dispose()
        {
            
        }

        #endregion

        public Button GetBackButton()
        {
            return m_pBackButton;
        }

        public void Init(Window par1)
        {
            m_pBackButton = par1.GetWidgetAtPath<Button>("Back");
        }
	};
}
