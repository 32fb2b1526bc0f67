/*
 * Animated tile that owns one Geometry per frame, with the tile's rotation passed into each
 * geometry when it is built. Animations are stored by name as ordered frame lists.
 * GetAnimationVector creates an empty list for a new name so frames can be added, Invalidate
 * disposes and rebuilds every frame from the atlas, and Display draws the current frame in the
 * tile color. The copy constructor makes new geometries, while DynamicClone hands these same lists
 * to a DynamicAnimatedTile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
    public class StaticAnimatedTile : BaseAnimatedTile
    {
        /// <summary>
        /// Public so DynamicAnimatedTile can copy it; this tile's Dispose disposes every Geometry
        /// in it.
        /// </summary>
        public Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>> m_pAnimationsEntry;

        public StaticAnimatedTile( Vector2 vSize ) : base( vSize ) 
        {
            m_pAnimationsEntry = new Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>>();
        }

        public StaticAnimatedTile( Vector2 vSize, Dictionary<string, AnimationData> oAnimationFrameRate ) : base( vSize, oAnimationFrameRate )
        {
            m_pAnimationsEntry = new Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>>();
        }

        public StaticAnimatedTile( StaticAnimatedTile pCopy ) : base ( pCopy )
        {
            m_pAnimationsEntry = new Dictionary<string, List<KeyValuePair<TilesEntry, Geometry>>>();

            foreach ( var sKeyValuePairAnimation in pCopy.m_pAnimationsEntry )
            {
                m_pAnimationsEntry[ sKeyValuePairAnimation.Key ] = new List<KeyValuePair<TilesEntry, Geometry>>();
                foreach ( var kKeyValuePairGeometry in sKeyValuePairAnimation.Value )
                {
                    // Each frame gets a new Geometry built from the source's, and this copy will
                    // later dispose it; the TilesEntry keys stay shared.
                    Geometry geo = new Geometry( kKeyValuePairGeometry.Value );
                    m_pAnimationsEntry[ sKeyValuePairAnimation.Key ].Add( new KeyValuePair<TilesEntry, Geometry>( kKeyValuePairGeometry.Key, geo ) );
                }
            }
            // Points the current animation at this tile's own list. The indexer throws
            // KeyNotFoundException if m_sCurrentAnimation is not one of the copied names.
            m_pCurrentAnimationVector = m_pAnimationsEntry[ m_sCurrentAnimation ];
        }

        public override void Dispose()
        {
            if ( m_pAnimationsEntry != null )
            {
                foreach ( var m in m_pAnimationsEntry )
                {
                    foreach ( var v in m.Value )
                    {
                        v.Value.Dispose();
                    }
                }
            }
            base.Dispose();
        }

        public override BaseTile Clone()
        {
            var pTileClone = new StaticAnimatedTile( this );
            // The clone starts the default animation when this tile has it; otherwise the current
            // animation stays as copied.
            if ( m_pAnimationsEntry.ContainsKey( m_sDefaultAnimation ) )
            {
                pTileClone.PlayAnimation( m_sDefaultAnimation );
            }
            return pTileClone;
        }
        public override BaseTile DynamicClone()
        {
            // The dynamic clone copies only the dictionary, so it draws these same lists and
            // geometries, and disposing this tile disposes geometry that the clone still holds.
            var pTileClone = new DynamicAnimatedTile( this );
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
            // An out-of-range frame index draws nothing. Unlike the dynamic tile, no model-view
            // matrix is applied here.
            if ( m_iCurrentFrame < m_pCurrentAnimationVector.Count )
            {
                AppMain.application.Graphic.SetCurrentColor( m_vColor );
                m_pCurrentAnimationVector[m_iCurrentFrame].Value.Display();
                AppMain.application.Graphic.SetCurrentColor( Vector4.One );
            }
        }
        public override void Invalidate()
        {
            // Rebuilds frames in their original order: the TilesEntry keys are saved, the old
            // geometries are disposed, and each frame is rebuilt from its atlas texture matrix,
            // frame size, offset, flip and the current m_fZAngle. Only the list contents change,
            // so iterating the dictionary stays valid and any m_pCurrentAnimationVector taken from
            // these lists sees the new frames.
            foreach ( var sAnimationName in m_pAnimationsEntry )
            {
                var oTilesEntryList = new List<TilesEntry>();
                foreach ( var kTileGeo in sAnimationName.Value )
                {
                    kTileGeo.Value.Dispose();
                    oTilesEntryList.Add( kTileGeo.Key );
                }
                sAnimationName.Value.Clear();

                foreach ( var oTileEntry in oTilesEntryList )
                {
                    // GetAtlas must return an atlas here, because unlike Display this method has
                    // no null check.
                    Matrix4 oTranslationMatrix = GetAtlas().GetTextureMatrix( oTileEntry );
                    Geometry oTileGeometry = CreateGeometry( oTileEntry.GetFrameSize(), oTranslationMatrix, oTileEntry.GetOffset(), oTileEntry.GetFlipX(), m_fZAngle );
                    sAnimationName.Value.Add( new KeyValuePair<TilesEntry, Geometry>( oTileEntry, oTileGeometry ) );
                }
            }
        }

        public override List<KeyValuePair<TilesEntry, Geometry>> GetAnimationVector( string sAnimationName )
        {
            if ( m_pAnimationsEntry.ContainsKey( sAnimationName ) )
                return m_pAnimationsEntry[ sAnimationName ];

            // An unknown name gets a new empty list stored under it, so the caller can fill it and
            // later lookups return the same list.
            m_pAnimationsEntry[ sAnimationName ] = new List<KeyValuePair<TilesEntry, Geometry>>();
            return m_pAnimationsEntry[ sAnimationName ];
        }
    }
}
