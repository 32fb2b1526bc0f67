/*
 * Builds a damageable prop from a description. It creates an animated tile from the bank, sizes a
 * collision box to it, and applies position, rotation, hit points, scale and opacity. It picks a
 * looping damage-state animation from the current hit points, and picks again whenever the prop is
 * hit or its hit points are set through this class. Each prop's animation speed is randomly varied
 * by roughly 15 percent either way.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
	public class PropController : HittableObject, IDisposable
	{
		long							m_iUniqueId;
		TilesBank						m_pTilesBank;
		float							m_fFramerateMultiplier;
		int								m_iNumStates;

		public PropController(PropDesc oDesc)
		{
			m_iUniqueId = oDesc.iUniqueId;
			m_pTilesBank = oDesc.pTilesBank;

			m_fFramerateMultiplier = 1.0f;
			m_iNumStates = oDesc.iNumStates;

			// 'as' yields null if the created tile is not a BaseAnimatedTile, and the next line
			// would then throw.
			m_pActorTile = m_pTilesBank.CreateTilesByIdentifier(oDesc.sTileId) as BaseAnimatedTile;

			SetSize(m_pActorTile.GetSize());
			CreateCollisionBox();

			SetPosition(oDesc.vPosition);
			SetRotation(oDesc.fZAngleRad);
			SetMaxHitPoint(oDesc.iMaxHitPoint);
			SetHittabletype(oDesc.eType);

			// skipped frame for variation
			int iVariationFrame = 15;
			if (m_fFramerateMultiplier > 0.0f)
			{
			    Random n = new Random();
			    // Next() % 30 gives 0..29; subtracting 15 and multiplying by 0.01 gives
			    // -0.15..0.14, so the multiplier lands between 0.85 and 1.14.
			    float val = n.Next() % (2 * iVariationFrame);
			    val = (val - iVariationFrame) * 0.01f;
			    SetFramerateMultiplier(m_fFramerateMultiplier * (1.0f + val));
			}
			
			m_pActorTile.SetScale(oDesc.fScale);
			// The tile gets the negated fRotation, separately from the radian angle passed to
			// SetRotation above.
			m_pActorTile.SetZAxisRotation(-oDesc.fRotation);
			m_pActorTile.SetColor(new Vector4(1.0f, 1.0f, 1.0f, oDesc.fOpacity));

			// Starts the animation that matches the hit points set above.
			DisplayRightState();
		}

		public void Dispose()
		{
			// Returns the tile to the bank that created it.
			m_pTilesBank.ReleaseReservedTile(m_pActorTile);
		}

		// -----------------------------------------------------------
		public void Update()
		{
			m_pActorTile.Update();
		}

		// -----------------------------------------------------------
		public void Display()
		{
			m_pActorTile.Display();
		}

		// -----------------------------------------------------------
		public override void DisplayDebug()
		{
			// Collision box
			Vector4 vColor = new Vector4(0, 1, 0, 1);
			GetCollisionBox().DebugDisplay(vColor);
		}

		// -----------------------------------------------------------
		public override void OnActorHit(float fDamage)
		{
			DisplayRightState();
		}

		// -----------------------------------------------------------
		public void DisplayRightState()
		{
			// With 4 states, full hit points give 3 and so DamageState1, while zero hit points
			// give 0 and so DamageState4.
			float fCurrentState = GetHitPoint() * (m_iNumStates - 1) / GetMaxHitPoint();
			int iState = m_iNumStates - (int)Math.Ceiling(fCurrentState);

			// The tile must have animations named DamageState1 through DamageStateN.
			string sStateName = "DamageState" + iState.ToString();

			m_pActorTile.PlayAnimation(sStateName, null);
			m_pActorTile.SetCurrentAnimationLooping(true);
			m_pActorTile.SetCurrentAnimationTrigger(AnimationsCallbackTrigger.eCallbackTriggerNever);
			// Reapplies the randomised speed to each newly started animation.
			m_pActorTile.SetCurrentAnimationFramerateMultiplier(m_fFramerateMultiplier);
		}

		/// <summary>
		/// 'new' hides the base method, so the animation is refreshed only when this is called
		/// through a PropController reference.
		/// </summary>
		public new void SetHitPoint(int iHitPoint)
		{
			base.SetHitPoint(iHitPoint);

			DisplayRightState();
		}

		// -----------------------------------------------------------
		public float GetFramerateMultiplier()
		{
			return m_fFramerateMultiplier;
		}

		// -----------------------------------------------------------
		public void SetFramerateMultiplier(float fFramerateMultiplier)
		{
			m_fFramerateMultiplier = fFramerateMultiplier;
		}
		
	};
};
