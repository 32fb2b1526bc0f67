/*
 * Drives one projectile from launch to removal. A subclass's Launch sets the MOVING state and its
 * UpdateProjectile moves the tile; Update, called once per frame, runs the shared state machine
 * that arms mines and timed bombs, detonates rockets and returns true once the projectile is DONE.
 * Each projectile clones its power's area-effect model, and StartHit and StopHit add that clone to
 * and remove it from the power's MultipleAreaEffect, so damage applies only between those two
 * calls. DisableProjectile ends a projectile either with an explosion tile and sound or with a
 * one-second shrink whose completion callback sets DONE.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	public abstract class ProjectileBase
	{
		// Shrink animation constants
		const float F_SHRINK_ANIM_SCALE_INIT	= 1.0f;
		/// <summary>
		/// Used by DisableProjectile(false): the tile scale lerps from 1.0 down to 0 over this many
		/// seconds, then OnTransitionEnd marks the projectile DONE.
		/// </summary>
		const float F_SHRINK_ANIM_DURATION		= 1.0f;
		
		/// <summary>
		/// Starts IDLE; Launch sets MOVING, and Update moves it through MINE_ARMED or BOMB_ARMED to
		/// EXPLODED and then DONE.
		/// </summary>
		protected ProjectileUpdateStates m_eState;
		protected ProjectileType		 m_eType;
		
		// Display
		protected bool m_bShowShadow;
		/// <summary>
		/// Set on the first frame an armed mine's area effect reports damage; the following Update
		/// then explodes the mine.
		/// </summary>
		protected bool m_bMineExplode;
		
		// Resources
		protected string m_sTileNameProjectile;
		protected string m_sTileNameExplosion;
		protected string m_sTileNameBunkerShoot;
		protected string m_sTileNameShadow;
		protected string m_sExplosionSound;
		
		// Physics
		protected float m_fVelocity;
		/// <summary>
		/// Seconds. For mines it counts from Launch, flight included; for timed bombs it counts
		/// from landing, because Update resets m_fCurrentTime on arrival.
		/// </summary>
		protected float m_fLifetime;
		protected float m_fMinScale;
		protected float m_fMaxScale;
		/// <summary>
		/// Subclasses cap the peak scale at this coefficient times the travel distance, so short
		/// shots grow less than long ones.
		/// </summary>
		protected float m_fMaxScaleCoeff;
		
		// Position
		protected Vector2 m_vScreenSize;
		protected Vector2 m_vStartPosition;
		protected Vector2 m_vTargetPosition;
		/// <summary>
		/// Straight-line start-to-target distance; subclasses divide covered distance by it to get
		/// curve progress.
		/// </summary>
		protected float m_fDistance;
		/// <summary>
		/// Z is set at Launch from the target's Y and left unchanged by the movement code, which
		/// writes only X and Y.
		/// </summary>
		protected Vector3 m_vPosition;
		/// <summary>
		/// Accumulated in Update; Launch resets it to zero, and timed-bomb arming resets it again.
		/// </summary>
		protected float m_fCurrentTime;

		// Tiles
		protected AbstractImpactTile m_pTileShadow;
		protected AbstractImpactTile m_pTile;

		// References
		protected WWIIMap m_pWWIIMap;
		protected AbstractPower m_pPower;
		/// <summary>
		/// A private clone of the power's area model, so several projectiles can sit in the same
		/// MultipleAreaEffect at different centers.
		/// </summary>
		protected GlobalAreaEffect m_pPowerAreaEffect;

		public ProjectileBase(WWIIMap pWWIIMap, AbstractPower pPower, ProjectileDesc oDesc)
		{
			m_eState										= ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_IDLE;
			m_eType											= oDesc.eType;
			m_fVelocity										= oDesc.fVelocity;
			m_fLifetime										= oDesc.fLifetime;
			m_sTileNameProjectile							= oDesc.sTileNameProjectile;
			m_sTileNameExplosion							= oDesc.sTileNameExplosion;
			m_sTileNameBunkerShoot							= oDesc.sTileNameBunkerShoot;
			m_sTileNameShadow								= oDesc.sTileNameShadow;
			m_sExplosionSound								= oDesc.sExplosionSound;
			m_fMinScale										= oDesc.fMinScale;
			m_fMaxScale										= oDesc.fMaxScale;
			m_fMaxScaleCoeff								= oDesc.fMaxScaleCoeff;
			m_fDistance										= 0.0f;
			m_fCurrentTime									= 0.0f;
			m_bShowShadow									= oDesc.bShowShadow;
			m_pTile                                         = null;
			m_pTileShadow									= null;
			
			m_pWWIIMap										= pWWIIMap;
			m_pPower										= pPower;
			
			m_vScreenSize									= AppMain.application.Graphic.QueryDeviceSize();
			
			m_pPowerAreaEffect = m_pPower.GetEffectAreaModel().Clone();
			
			m_bMineExplode = false;
		}
		
		public virtual void Dispose()
		{
		}
		
		// If still moving, updates projectile movement
		// Else, updates effects if any
		// If projectile reach destination in effect state, return true
		// Else return false
		abstract protected bool UpdateProjectile();
		abstract public void Launch(Vector2 vTargetPosition);
		
		/// <summary>
		/// Centers the cloned effect at the projectile's current X,Y and registers it; the power's
		/// effect area must be a MultipleAreaEffect or the cast throws.
		/// </summary>
		protected void StartHit()
		{
			Vector2 vCenterPos = new Vector2(m_vPosition.X, m_vPosition.Y);
			m_pPowerAreaEffect.SetCenterPosition(vCenterPos);
			((MultipleAreaEffect)m_pPower.GetEffectArea()).AddAreaEffect(m_pPowerAreaEffect);
		}
		
		protected void StopHit()
		{
			((MultipleAreaEffect)m_pPower.GetEffectArea()).RemoveAreaEffect(m_pPowerAreaEffect);
		}
		
		/// <summary>
		/// Returns true only in DONE, and the owner then disposes and drops the projectile. A
		/// projectile left IDLE during a shrink keeps returning false until OnTransitionEnd sets
		/// DONE.
		/// </summary>
		public bool Update(float fDeltaTime)
		{
			m_fCurrentTime += fDeltaTime;
			
			switch(m_eState)
			{
				case ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_MOVING:
				{
					// A mine still flying when its lifetime runs out fades away without exploding.
					if(m_eType == ProjectileType.E_PROJECTILE_TYPE_MINE)
					{
						if(m_fCurrentTime > m_fLifetime)
						{
							DisableProjectile(false);
							m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_IDLE;
							return false;
						}
					}
				
					if (UpdateProjectile())
					{
						switch(m_eType)
						{
							// On landing the mine's effect is cut to radius 10 and serves as its
							// trigger; the model clone must be a CircleAttenuatedAreaEffect for
							// this cast.
							case ProjectileType.E_PROJECTILE_TYPE_MINE:
							{
								((CircleAttenuatedAreaEffect)m_pPowerAreaEffect).SetRadius(10.0f);
								
								StartHit();
								m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_MINE_ARMED;
							}break;
							
							case ProjectileType.E_PROJECTILE_TYPE_TIMED_BOMB:
							{
								// The fuse starts at landing: with m_fLifetime 3, the bomb
								// explodes on the first Update more than 3 s after arrival.
								m_fCurrentTime = 0.0f;
								m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_BOMB_ARMED;
							}break;
							
							case ProjectileType.E_PROJECTILE_TYPE_ROCKET:
							{
								// The rocket's effect stays registered for exactly one Update,
								// because the EXPLODED case removes it on the next call.
								StartHit();
								DisableProjectile(true);
								m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_EXPLODED;
							}break;
							
							default:
							break;
						}
					}
				}break;
				
				case ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_MINE_ARMED:
				{							
					// Any damage reported by the small trigger effect, or a detonation already
					// begun, sets off the mine.
					if(m_pPowerAreaEffect.GetTotalDamage() > 0.0f || m_bMineExplode)
					{
						if(!m_bMineExplode) // In first damage frame last 1 frame and increase radius
						{
							// First damage frame: the trigger is replaced by a fresh clone of the
							// model at its own radius and kept for one frame, so the blast is
							// applied before the next Update explodes the tile.
							m_bMineExplode = true;
							StopHit();
							m_pPowerAreaEffect = m_pPower.GetEffectAreaModel().Clone();
							StartHit();
							return false;
						}
						StopHit();
						DisableProjectile(true);
						m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_EXPLODED;
					}
					else if(m_fCurrentTime > m_fLifetime)
					{
						// Unspent mine whose lifetime ran out: its trigger is removed and the tile
						// shrinks away.
						StopHit();
						DisableProjectile(false);
						m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_IDLE;
					}
				}break;
				
				case ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_BOMB_ARMED:
				{
					if (m_fCurrentTime > m_fLifetime)
					{
						StartHit();
						DisableProjectile(true);
						m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_EXPLODED;
					}
				}break;
				
				case ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_EXPLODED:
				{
					// Removes the effect added one Update earlier; DONE then makes Update return
					// true.
					StopHit();
					m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_DONE;
				}break;
				
				default:
				break;
			}
			return m_eState == ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_DONE;
		}
		
		/// <summary>
		/// Completion callback of the shrink transition: stops any remaining tiles and sets DONE so
		/// the owner's next Update removes this projectile.
		/// </summary>
		protected void OnTransitionEnd()
		{
			if (m_pTile != null)
			{
				m_pTile.StopImpact();
				m_pTile = null;
			}
			if (m_pTileShadow != null)
			{
				m_pTileShadow.StopImpact();
				m_pTileShadow = null;
			}
			m_eState = ProjectileUpdateStates.E_PROJECTILE_UPDATE_STATE_DONE;
		}
		
		/// <summary>
		/// With bExplode the tiles stop at once and an explosion tile and sound start at the
		/// projectile's X,Y. Without it no explosion plays; the projectile tile scales down and is
		/// stopped in OnTransitionEnd, so m_pTile must still be set here.
		/// </summary>
		protected void DisableProjectile(bool bExplode)
		{
			if(bExplode)
			{
				if (m_pTile != null)
				{
					m_pTile.StopImpact();
					m_pTile = null;
				}
				if (m_pTileShadow != null)
				{
					m_pTileShadow.StopImpact();
					m_pTileShadow = null;
				}
				Vector2 v2ExplosionPos = new Vector2(m_vPosition.X, m_vPosition.Y);
				m_pWWIIMap.GetExplosionsManager().StartImpact(m_sTileNameExplosion, v2ExplosionPos, false);
				PlayExplosionSound();
			}
			else
			{
				BasicTransition toInvisible = new FloatLerpTransition(F_SHRINK_ANIM_SCALE_INIT, 0.0f, m_pTile.SetScale, F_SHRINK_ANIM_DURATION);
				toInvisible.SetOnTransitionCompleteCallBack(OnTransitionEnd);
				toInvisible.Start();
				m_pWWIIMap.GetScene().GetTransitionManager().RegisterTransition(toInvisible);
			}
		}
		
		protected void PlayExplosionSound()
		{
			// The effect is started and handed back to the sound engine at once; the projectile
			// keeps no handle to it.
			AbstractBasicSoundEffect pSoundEffect = AppMain.application.GetSoundEngine().GetEffectByName(m_sExplosionSound, SoundType.SOUND_TYPE_EFFECT, this);
			if(pSoundEffect != null)
			{
				pSoundEffect.Start();
				AppMain.application.GetSoundEngine().ReleaseASoundEffect(pSoundEffect, this);
			}
		}
	}
}
