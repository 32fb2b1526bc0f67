// Stand-in for the PSM SDK (Sce.PlayStation.Core.Imaging), written from the game's calls.
namespace Sce.PlayStation.Core.Imaging
{
	public enum FontAlias { System }
	public enum FontStyle { Regular }
}
