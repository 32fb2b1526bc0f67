/*
 * Defines the contract for collision shapes: testing overlap with another element, recentering on
 * a point, and appending outline points to a caller's list, plus a private activation flag.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    /// <summary>
    /// Abstract Collision Element
    /// </summary>
    public abstract class AbstractCollisionElement
    {
        private bool m_bActive;

        public abstract bool Overlaps( AbstractCollisionElement other );
        public abstract void MoveTo( Vector2 center );
        public abstract void GetPoints( ref List<Vector2> oPoints );

        private bool IsActive()
        {
            return m_bActive;
        }

        private void SetActivation( bool bIsActive ) 
        {
            m_bActive = bIsActive;
        }
    }
}
