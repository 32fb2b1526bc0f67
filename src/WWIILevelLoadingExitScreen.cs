/*
 * Same loading screen as WWIILevelLoadingScreen, except that the texture preload step run before
 * the loading thread starts does nothing.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
    public class WWIILevelLoadingExitScreen : WWIILevelLoadingScreen
    {
        #region Fonctions
        public WWIILevelLoadingExitScreen(string name, AbstractStage currentStage, AbstractStage nextStage)
            : base(name, currentStage, nextStage)
        {

        }

        protected override void PreloadTexture()
        {
        }
        #endregion
    }
}
