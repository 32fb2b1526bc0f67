// Stand-in for the PSM SDK (Sce.PlayStation.HighLevel.GameEngine2D), written from the game's calls.
// Only Base.Colors is used; the rest are placeholders for `using` lines and unused aliases (not SDK types).
using Sce.PlayStation.Core;

namespace Sce.PlayStation.HighLevel.GameEngine2D
{
	public class PostIt { }
}

namespace Sce.PlayStation.HighLevel.GameEngine2D.Base
{
	public static class Colors
	{
		public static readonly Vector4 White = new Vector4(1f, 1f, 1f, 1f);
		public static readonly Vector4 Red = new Vector4(1f, 0f, 0f, 1f);
		public static readonly Vector4 Green = new Vector4(0f, 1f, 0f, 1f);
		public static readonly Vector4 Blue = new Vector4(0f, 0f, 1f, 1f);
		public static readonly Vector4 Yellow = new Vector4(1f, 1f, 0f, 1f);
		public static readonly Vector4 Cyan = new Vector4(0f, 1f, 1f, 1f);
		public static readonly Vector4 Magenta = new Vector4(1f, 0f, 1f, 1f);
		public static readonly Vector4 Lime = new Vector4(0.5f, 1f, 0f, 1f);
		public static readonly Vector4 Pink = new Vector4(1f, 0f, 0.5f, 1f);
		public static readonly Vector4 Orange = new Vector4(1f, 0.5f, 0f, 1f);
		public static readonly Vector4 Purple = new Vector4(0.5f, 0f, 1f, 1f);
	}

	public static class MathHelper { }
}

namespace Sce.PlayStation.HighLevel.GameEngine2D.Command
{
	internal static class Placeholder { }
}

namespace Sce.PlayStation.HighLevel.GameEngine2D.SceneSystem
{
	internal static class Placeholder { }
}
