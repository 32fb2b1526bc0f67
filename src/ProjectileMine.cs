/*
 * Throws a mine along a Bézier curve bent more strongly than the bomb's, then plays a set sound
 * and a blinking animation when it lands. A master mine flies at once, while a mine built from a
 * master waits two seconds and flies at 70% speed. After landing, ProjectileBase.Update arms it
 * and detonates it on damage, or fades it out when its lifetime, counted from Launch, runs out.
 * The public getters expose position, explosion state and remaining life to the owning power.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	public class ProjectileMine : ProjectileBase
	{	
		protected QuadraticBezierCurve m_pBezierCurve;
		protected bool m_bIsMasterMine;
		protected float m_fTimeBeforeLaunch;
		
		public ProjectileMine(WWIIMap pWWIIMap, AbstractPower pPower, ProjectileDesc oDesc) : base(pWWIIMap, pPower, oDesc)
		{
			m_pBezierCurve = null;
			m_bIsMasterMine = true;
			m_fTimeBeforeLaunch = 0.0f;
		}
		
		/// <summary>
		/// Child mine: only the master's map is taken from pMasterMine. Its 2 s delay also counts
		/// in m_fCurrentTime, so the delay uses up part of its lifetime.
		/// </summary>
		public ProjectileMine(ProjectileMine pMasterMine, AbstractPower pPower, ProjectileDesc oDesc) : base(pMasterMine.m_pWWIIMap, pPower, oDesc)
		{
			m_pBezierCurve = null;
			m_bIsMasterMine = false;
			m_fTimeBeforeLaunch = 2.0f;
			// Applied after the base constructor copied the descriptor velocity, so only this
			// instance slows: 100 becomes 70.
			m_fVelocity *= 0.7f;
		}
		
		public override void Dispose()
		{
		}
		
		public bool IsMasterMine()
		{
			return m_bIsMasterMine;
		}
		
		public Vector3 GetPosition()
		{
			return m_vPosition;
		}
		
		public bool DidExplode()
		{
			return m_bMineExplode;
		}
		
		public void SetLifeTime(float fValue)
		{
			m_fLifetime = fValue;
		}
		
		/// <summary>
		/// Goes negative once m_fCurrentTime passes the lifetime; it counts from Launch, flight
		/// included.
		/// </summary>
		public float GetLife()
		{
			return m_fLifetime - m_fCurrentTime;
		}
		
		override protected bool UpdateProjectile()
		{
			// Until the delay ends, the tile is not moved and no arrival is reported.
			if(m_fCurrentTime < m_fTimeBeforeLaunch) return false;
			// Position
			float t = ((m_fCurrentTime - m_fTimeBeforeLaunch) * m_fVelocity) / m_fDistance;
			// Time is measured from the end of the delay: with a 2 s delay, velocity 70 and
			// distance 140, t reaches 1 at 4 s.
			t = Math.Min(t, 1.0f);
			Vector3 ptOut = Vector3.Zero;
			Vector3 tgOut = Vector3.Zero;
			m_pBezierCurve.GetPointAndTangentAtParametricValue(ref ptOut, ref tgOut, t);
			
			m_vPosition.X = ptOut.X;
			m_vPosition.Y = ptOut.Y;
			
			m_pTile.SetPosition(m_vPosition);

			float fMaxScale = Math.Min(m_fMaxScale, m_fMaxScaleCoeff * m_fDistance);
			// Scale
			float fScaleCoeff = 4.0f * (fMaxScale - m_fMinScale) * (-t*t + t) + m_fMinScale;
			m_pTile.SetScale(fScaleCoeff);
				
			if(t < 1.0f)
			{
				return false;
			}
			m_pBezierCurve = null;
			// Landing feedback: the set sound is started and released at once, then BLINK plays on
			// the same tile that will be armed.
			AbstractBasicSoundEffect pSoundEffect = AppMain.application.GetSoundEngine().GetEffectByName("Mine_Set", SoundType.SOUND_TYPE_EFFECT, this);
			if(pSoundEffect != null)
			{
				pSoundEffect.Start();
				AppMain.application.GetSoundEngine().ReleaseASoundEffect(pSoundEffect, this);
			}
			m_pTile.PlayAnimation("BLINK");
			return true;
		}
		
		override public void Launch(Vector2 vTargetPosition)
		{
			Vector2 v2BunkerPos = m_pWWIIMap.GetBunkerController().GetPosStartPower();
			m_pWWIIMap.GetExplosionsManager().StartImpact(m_sTileNameBunkerShoot, v2BunkerPos, false);
			
			m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_MOVING;
			
			m_vStartPosition = v2BunkerPos;
			m_vTargetPosition = vTargetPosition;
			m_vPosition = new Vector3(m_vStartPosition.X, m_vStartPosition.Y, -m_vTargetPosition.Y);
			m_fCurrentTime = 0.0f;
			
			m_pTile = m_pWWIIMap.GetExplosionsManager().StartImpact(m_sTileNameProjectile, Vector2.Zero, true);
			m_pTile.SetColor(Vector4.One);
			
			Vector3 vMidPoint = new Vector3((m_vTargetPosition + m_vStartPosition) * 0.5f, 0.0f);
			Vector2 dist = m_vTargetPosition - m_vStartPosition;
			m_fDistance = dist.Length();
			dist = dist.Normalize();
			if(m_vTargetPosition.X > m_vScreenSize.X * 0.5f)
			{
				// The sideways offset is 10% of the distance, ten times the bomb's, giving a wider
				// arc; the side again depends on which half of the screen holds the target.
				vMidPoint += new Vector3(-dist.Y, dist.X, 0.0f) * (m_fDistance * 0.1f);
			}
			else
			{
				vMidPoint += new Vector3(dist.Y, dist.X, 0.0f) * (m_fDistance * 0.1f);
			}
			m_pBezierCurve = new QuadraticBezierCurve(new Vector3(m_vStartPosition, 0.0f), vMidPoint, new Vector3(m_vTargetPosition, 0.0f));
			m_pBezierCurve.ChangeControlPointWithMidPointContraint(vMidPoint);
			
			UpdateProjectile();
		}
	}
}
