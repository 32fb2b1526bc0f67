/*
 * Oriented rectangle for collision, stored as four corners in order around the box. SetValues and
 * MoveTo rewrite the corners and then call ComputeAxes, which refreshes the scaled edge axes and
 * origins that Overlaps1Way projects onto. Overlaps runs the projection test in both directions,
 * so the two edge axes of each box are tried. The boxes overlap only when no axis separates them.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
    public class OBB2DCollisionElement : AbstractCollisionElement
    {
        /// <summary>
        /// The edges from corner 0 to corner 1 and from corner 0 to corner 3 become the two axes in
        /// ComputeAxes.
        /// </summary>
        Vector2[] corner = new Vector2[ 4 ];
        Vector2[] axis = new Vector2[ 2 ];
        /// <summary>
        /// Projection of corner 0 on each scaled axis; along that axis the box covers the range
        /// from origin to origin + 1.
        /// </summary>
        float[] origin = new float[ 2 ];

        public OBB2DCollisionElement()
        {
        }

        public OBB2DCollisionElement( Vector2 center, float w, float h, float angle )
        {
            SetValues( center, w, h, angle );
        }

        public void SetValues( Vector2 center, float w, float h, float angle )
        {
            // angle is in radians. Nx and Ny are the box's local x and y unit directions, which
            // are then scaled to half the width and half the height.
            Vector2 Nx = new Vector2( (float)Math.Cos( angle ), (float)Math.Sin( angle ) );
            Vector2 Ny = new Vector2( (float)( -Math.Sin( angle ) ), (float)Math.Cos( angle ) );
            Nx *= w / 2.0f;
            Ny *= h / 2.0f;

            corner[ 0 ] = center - Nx - Ny;
            corner[ 1 ] = center + Nx - Ny;
            corner[ 2 ] = center + Nx + Ny;
            corner[ 3 ] = center - Nx + Ny;

            ComputeAxes();
        }

        public void DebugDisplay( Vector4 vColor )
        {
        }

        public void ComputeAxes()
        {
            axis[ 0 ] = corner[ 1 ] - corner[ 0 ];
            axis[ 1 ] = corner[ 3 ] - corner[ 0 ];

            // make the length of each axis 1/edge length so we know any
            // dot product must be less than 1 to fall within the edge.
            for ( int i = 0; i < 2; ++i )
            {
                // Example: a box centered at (0,0) with w 4, h 2 and angle 0 has corner 0 at
                // (-2,-1) and edge (4,0). So axis 0 is (0.25,0) and origin is -0.5, and x from -2
                // to 2 maps to -0.5 through 0.5.
                axis[ i ] /= axis[ i ].LengthSquared();
                origin[ i ] = corner[ 0 ].Dot( axis[ i ] );
            }
        }

        public bool Overlaps1Way( OBB2DCollisionElement other )
        {
            for ( int a = 0; a < 2; ++a )
            {
                // Projecting every corner of the other box gives that box's interval along this
                // box's axis, in the same scaled units.
                double t = other.corner[ 0 ].Dot( axis[ a ] );

                // Find the extent of box 2 on axis a
                double tMin = t;
                double tMax = t;

                for ( int i = 1; i < 4; ++i )
                {
                    t = other.corner[ i ].Dot( axis[ a ] );

                    if ( t < tMin )
                    {
                        tMin = t;
                    }
                    else if ( t > tMax )
                    {
                        tMax = t;
                    }
                }

                // We have to subtract off the origin
                // See if [tMin, tMax] intersects [0, 1]
                if ( ( tMin > 1 + origin[ a ] ) || ( tMax < origin[ a ] ) )
                {
                    // There was no intersection along this dimension;
                    // the boxes cannot possibly overlap.
                    return false;
                }
            }

            // There was no dimension along which there is no intersection.
            // Therefore the boxes overlap.
            return true;
        }

        public override void MoveTo( Vector2 center )
        {
            // The center is the average of the corners, so the box moves without rotating or
            // changing size.
            Vector2 Center = ( corner[ 0 ] + corner[ 1 ] + corner[ 2 ] + corner[ 3 ] ) / 4;

            var TranslationMatrix = center - Center;

            for ( int i = 0; i < 4; i ++ )
            {
                corner[ i ] = corner[ i ] + TranslationMatrix;
            }

            ComputeAxes();
        }

        public override bool Overlaps( AbstractCollisionElement other )
        {
            OBB2DCollisionElement oOBB = other as OBB2DCollisionElement;
            // Each direction tests one box's two axes, and the four axes of two rectangles are
            // enough to find a separation. other must be an OBB2DCollisionElement, because the
            // result of the cast is used directly.
            bool bIsOverlapping = Overlaps1Way( oOBB ) && oOBB.Overlaps1Way( this );

            if ( bIsOverlapping == true )
                return true;

            return false;
        }

        public Vector2 GetCorner( int i )
        {
            return corner[ i ];
        }

        public override void GetPoints( ref List<Vector2> oPoints )
        {
            for ( int i = 0; i < 4; ++i )
            {
                // Corners are appended in order after whatever the list already holds; the list is
                // not cleared.
                oPoints.Add( corner[ i ] );
            }
        }
    }
}
