/*
 * A Container subclass whose overrides are all empty: added widgets are ignored, drawing does
 * nothing, and GetOffset returns a zero vector.
 */
namespace HillsOfGloryPSM
{
	public class ScrollableContainer : Container
	{
		public override void Dispose()
		{
		}

		public ScrollableContainer()
		{
		}

		public override void Update()
		{
		}

		public override void AddWidget(Widget pWidget)
		{
		}

		public override void DispatchDraw()
		{
		}

		public override Sce.PlayStation.Core.Vector2 GetOffset()
		{
			return default(Sce.PlayStation.Core.Vector2);
		}
	}
}
