/*
 * A Button subclass whose constructors, Update, SetLocation and Dispose do nothing; Draw only
 * hands off to the base Button's drawing.
 */
namespace HillsOfGloryPSM
{
	public class AnimatedButton : Button
	{
		public override void Dispose()
		{
		}

		public AnimatedButton()
		{
		}

		public AnimatedButton(TilesBank oAnimatedTilesBank, string sTileName, string sAnimationName)
		{
		}

		public override void Draw()
		{
			base.Draw();
		}

		public override void Update()
		{
		}

		public override void SetLocation(Sce.PlayStation.Core.Vector2 vLocation)
		{
		}
	}
}
