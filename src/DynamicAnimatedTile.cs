/*
 * Animated tile that draws shared frame geometry through its own transform matrix. The
 * constructors copy an animation table keyed by name, but the lists and Geometry objects stay
 * shared with the source. Invalidate turns position, rotation and scale into that matrix, and
 * Display activates the atlas and draws the current frame under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
    public class DynamicAnimatedTile : BaseAnimatedTile
    {
        /// <summary>
        /// Stays identity until Invalidate runs, so a new tile draws with no placement.
        /// </summary>
        private Matrix4 m_oTransformMatrix;

        private BaseGraphicsDevice m_pGraph; 

        /// <summary>
        /// Each list holds frames in play order, pairing a TilesEntry with its Geometry. The
        /// dictionary is a new copy, but its lists and geometries belong to the source, and this
        /// class's Dispose does not dispose them.
        /// </summary>
        private Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>> m_pAnimationsEntry;

        public DynamicAnimatedTile( Vector2 vSize, Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>> pAnimationContainer )
            : base( vSize )
        {
            m_pGraph = AppMain.application.Graphic;
            m_oTransformMatrix = Matrix4.Identity;
            m_pAnimationsEntry = new Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>>( pAnimationContainer );
        }

        public DynamicAnimatedTile( StaticAnimatedTile pReferenceTile ) : base( pReferenceTile ) 
        {
            m_pGraph = AppMain.application.Graphic;
            m_oTransformMatrix = Matrix4.Identity;
            m_pAnimationsEntry = new Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>>( pReferenceTile.m_pAnimationsEntry );
        }


        public DynamicAnimatedTile( DynamicAnimatedTile pCopy ) : base( pCopy )
        {
            m_pGraph = AppMain.application.Graphic;
            m_oTransformMatrix = Matrix4.Identity;
            m_pAnimationsEntry = new Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>>( pCopy.m_pAnimationsEntry );
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override BaseTile Clone()
        {
            return new DynamicAnimatedTile( this );
        }
        public override BaseTile DynamicClone()
        {
            var pTileClone = new DynamicAnimatedTile( this );
            // The default animation is started only when this table has it; otherwise the clone
            // keeps the state from the copy constructor.
            if ( m_pAnimationsEntry.ContainsKey( m_sDefaultAnimation ) )
            {
                pTileClone.PlayAnimation( m_sDefaultAnimation );
            }
            return pTileClone;
        }

        public override void Display()
        {
            if ( GetAtlas() == null )
                return;
            if ( m_pCurrentAnimationVector == null )
                return;

            GetAtlas().ActivateAtlas();
            // A frame index past the end of the current animation draws nothing, though the atlas
            // has already been activated.
            if ( m_iCurrentFrame < m_pCurrentAnimationVector.Count )
            {
                m_pGraph.SetCurrentColor( m_vColor );
                m_pGraph.PushModelviewMatrix();
                m_pGraph.SetModelViewMatrix( m_oTransformMatrix );
                Geometry geometry = m_pCurrentAnimationVector[ m_iCurrentFrame ].Value;
                geometry.Display();
                m_pGraph.PopModelviewMatrix();
                // Resets the color to opaque white so later draws are not tinted by this tile.
                m_pGraph.SetCurrentColor( Vector4.One );
            }
        }
        public override void Invalidate()
        {
            // Composes translation to m_vPosition, rotation about m_vZRotationCenter and uniform
            // scale by m_fScale. m_fZAngle is in degrees, so 90 becomes about 1.5708 radians.
            m_oTransformMatrix = Matrix4.Translation( m_vPosition );
            m_oTransformMatrix *= Matrix4.Translation( new Vector3( m_vZRotationCenter, 0.0f ) );
            m_oTransformMatrix *= Matrix4.RotationZ( m_fZAngle * (float)Math.PI / 180.0f );
            m_oTransformMatrix *= Matrix4.Translation( new Vector3( -m_vZRotationCenter, 0.0f ) );
            m_oTransformMatrix *= Matrix4.Scale( new Vector3( m_fScale, m_fScale, m_fScale) );
        }

        public override List<KeyValuePair<TilesEntry, Geometry>> GetAnimationVector( string sAnimationName )
        {
            if ( m_pAnimationsEntry.ContainsKey( sAnimationName ) )
            {
                return m_pAnimationsEntry[ sAnimationName ];
            }
            else
            {
                // An unknown name returns null here, whereas the static tile creates an empty
                // entry for it.
                return null;
            }
        }
    }
}
