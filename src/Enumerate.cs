/*
 * Shared enumerations for character facing, intersection results, primitive topology and rendering
 * pool passes, each with explicit integer values.
 */
namespace HillsOfGloryPSM
{
    public enum eCharacterDirection
    {
        E_DIRECTION_NONE = 0, // not moving
        E_DIRECTION_RIGHT = 1, // direction enemy is facing
        E_DIRECTION_LEFT = 2,
    }

    enum eIntersectionShape
    {
        eIntersectionUnknown = 0,
        eIntersectionPoint = 1,
        eIntersectionPoints = 2,
        eIntersectionSegment = 3,
        eIntersectionAll = 4,
        eIntersectionEmpty = 5,
    }

    public enum ePrimitiveType
    {
        ePrimitiveTypeTriangles = 0,
        ePrimitiveTypeTriangleStrip = 1,
    }

    public enum eRenderingPoolOperationType
    {
        ePoolOperationsPrepare = 0,
        ePoolOperationsBackgroundProjector = 1,
        ePoolOperationsOpaque = 2,
        ePoolOperationsTransparent = 3,
        ePoolOperationsProjector = 4,
        /// <summary>
        /// Not a pass itself: it equals the number of pass values above it (0 to 4), so it can size
        /// per-pass storage.
        /// </summary>
        ePoolOperationsCount = 5,
    }
}
