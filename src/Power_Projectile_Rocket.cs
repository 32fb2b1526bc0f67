/*
 * Moves a rocket projectile along a quadratic Bezier arc from the bunker's power start point to a
 * target. Launch spawns the bunker shot, rocket and optional shadow tiles through the explosions
 * manager, and builds the curve plus a straight ground segment. UpdateProjectile maps elapsed time
 * to a curve parameter, orients and scales the rocket, and places a fading shadow on the segment.
 * It returns true once the end of the curve is reached or when no curve exists.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	public class ProjectileRocket : ProjectileBase
	{
		/// <summary>
		/// Flight path; it is null before Launch and after arrival, which makes UpdateProjectile
		/// report completion.
		/// </summary>
		protected QuadraticBezierCurve	m_pBezierCurve;
		/// <summary>
		/// Straight start-to-target line, used for the shadow's ground position and heading.
		/// </summary>
		protected Segment				m_pSegment;
			
		protected float 				m_fAngularRotation; // Used to turn the rocket
		/// <summary>
		/// Added to the accumulated spin on each update, so a step of 0.1 adds 0.1 rad per update
		/// on top of the heading.
		/// </summary>
		protected float 				m_fAngularRotationStep;

		public ProjectileRocket(WWIIMap pWWIIMap, AbstractPower pPower, ProjectileDesc oDesc) : base (pWWIIMap, pPower, oDesc)
		{
			m_pBezierCurve = null;
			m_fAngularRotation = m_fAngularRotationStep = 0.0f;
		}
		
		public override void Dispose()
		{
		}
	
		public void	SetAngularRotationStep(float fAngularRotationStep)
		{
			m_fAngularRotationStep = fAngularRotationStep;
		}

		protected override bool	UpdateProjectile()
		{
			if (m_pBezierCurve == null)
				return true;

			// Distance covered over total distance: with velocity 200 and distance 400, t reaches
			// 1 when m_fCurrentTime reaches 2. The clamp keeps the curve from being sampled past
			// its end.
			float	t = m_fCurrentTime * m_fVelocity / m_fDistance;
			t = System.Math.Min(t, 1.0f);

			Vector3 position = new Vector3(0, 0, 0);
			Vector3 tangent = new Vector3(0, 0, 0);
			m_pBezierCurve.GetPointAndTangentAtParametricValue(ref position, ref tangent, t);
				
			m_vPosition.X = position.X;
			m_vPosition.Y = position.Y;

			
			// Adds PiOver2 to the tangent angle; the sum, plus the spin, is converted to degrees
			// for the tile.
			float	fAngle = (float)System.Math.Atan2(tangent.Y, tangent.X) + MathExtension.PiOver2;
			m_fAngularRotation += m_fAngularRotationStep;
			m_pTile.SetZAxisRotation((fAngle + m_fAngularRotation) * MathExtension.ConvertRadToDeg);
			m_pTile.SetPosition(m_vPosition);
			
			// The peak scale is capped by m_fMaxScaleCoeff times the distance, so short shots grow
			// less.
			float	fMaxScaleFinal = System.Math.Min(m_fMaxScale, m_fMaxScaleCoeff * m_fDistance);
			// Parabola in t: it equals m_fMinScale at t = 0 and t = 1 and peaks at fMaxScaleFinal
			// at t = 0.5, where 4 * (t - t*t) is 1.
			float fScaleFactor = 4.0f * (fMaxScaleFinal - m_fMinScale) * (-t * t + t) + m_fMinScale;
			m_pTile.SetScale(fScaleFactor);

			// Shadow update:
			if (m_bShowShadow)
			{
				// The shadow sits at the same parameter t on the straight segment instead of on
				// the arc.
				Vector3 vPosProjectedOnGround = new Vector3(m_pSegment.GetPointAtParametricValue(t).X, m_pSegment.GetPointAtParametricValue(t).Y, -10000f);
				
				// Planar distance between rocket and shadow, truncated to int. A distance of 50
				// gives alpha 0.5; 100 or more gives an alpha of zero or below.
				int heigth = (int)(new Vector2(m_vPosition.X, m_vPosition.Y) - new Vector2(vPosProjectedOnGround.X, vPosProjectedOnGround.Y)).Length();
				float alpha = 1f - heigth / 100f;
				
				m_pTileShadow.SetPosition(vPosProjectedOnGround);
				m_pTileShadow.SetScale(m_fMinScale);
				m_pTileShadow.SetZAxisRotation(((float)System.Math.Atan2(m_pSegment.GetTangentVector().Y, m_pSegment.GetTangentVector().X) + MathExtension.PiOver2) * MathExtension.ConvertRadToDeg);

				m_pTileShadow.SetColor(new Vector4(1, 1, 1, alpha));
			}
			
			// Still in flight.
			if (t < 1.0f)
				return false;

			// Clearing the curve makes later calls return true at once.
			m_pBezierCurve = null;
			m_pSegment = null;
		
			return true;
		}
		
		public override void	Launch(Vector2 vTargetPosition)
		{
			Vector2	vStartPosition = m_pWWIIMap.GetBunkerController().GetPosStartPower();
			// Plays the bunker shot effect at the start point.
			m_pWWIIMap.GetExplosionsManager().StartImpact(m_sTileNameBunkerShoot, vStartPosition);

			m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_MOVING;
			m_vStartPosition = vStartPosition;
			m_vTargetPosition = vTargetPosition;
			// Z holds the target's Y; UpdateProjectile later overwrites only X and Y.
			m_vPosition = new Vector3(m_vStartPosition.X, m_vStartPosition.Y, m_vTargetPosition.Y);
			m_fCurrentTime = 0;

			// A looping tile. StartImpact returns null if the name was not reserved or the pool
			// refuses a tile, and the next line would then throw.
			m_pTile = m_pWWIIMap.GetExplosionsManager().StartImpact(m_sTileNameProjectile, Vector2.Zero, true);
			m_pTile.SetColor(Vector4.One);
			m_pTile.SetPosition(m_vPosition);

			if (m_bShowShadow)
			{
				m_pTileShadow = m_pWWIIMap.GetExplosionsManager().StartImpact(m_sTileNameShadow, Vector2.Zero, true);
				m_pTileShadow.SetColor(Vector4.One);
			}
			
			
			// The control midpoint starts halfway between start and target and is then pushed
			// sideways by a tenth of the distance, e.g. 40 units for a 400-unit shot.
			Vector3	vBezierMidPoint = new Vector3((m_vTargetPosition + m_vStartPosition) * 0.5f, 0);
			Vector2	vRelativePosition = (m_vTargetPosition - m_vStartPosition);

			m_fDistance = vRelativePosition.Length();

			vRelativePosition = vRelativePosition.Normalize();

			// Targets on the right half of the screen use (-y, x) of the unit direction as the
			// offset; all others use (y, x).
			if (m_vTargetPosition.X > m_vScreenSize.X * 0.5f)
				vBezierMidPoint += new Vector3(-vRelativePosition.Y, vRelativePosition.X, 0) * m_fDistance * 0.1f;
			else
				vBezierMidPoint += new Vector3(vRelativePosition.Y, vRelativePosition.X, 0) * m_fDistance * 0.1f;

			m_pBezierCurve = new QuadraticBezierCurve(new Vector3(m_vStartPosition, 0), vBezierMidPoint, new Vector3(m_vTargetPosition, 0));
			m_pBezierCurve.ChangeControlPointWithMidPointContraint(vBezierMidPoint);
			
			m_pSegment = new Segment(new Vector3(m_vStartPosition, 0), new Vector3(m_vTargetPosition, 0));

			// With m_fCurrentTime at 0, t is 0, so this places the tiles at the start point
			// straight away.
			UpdateProjectile();

		}
	};
};
