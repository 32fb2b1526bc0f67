/*
 * Implements a power driven by a downward slide gesture: the gesture fixes a direction, and a
 * ninja appears in a cloud where that line crosses a height 50 units below the bunker's Y. From
 * there it throws shurikens along the line at fixed intervals. An aim point moves along the same
 * line with the power's running time, and throwing stops once it passes below y = -100. Each
 * nested Shuriken moves on its own timer and owns a box area effect inside the power's shared
 * MultipleAreaEffect; it ends when it goes below y = -100 or its box records a hit. The power
 * finishes only after throwing has stopped and the shuriken list is empty.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace HillsOfGloryPSM
{
	public class SlideDown_Shuriken : AbstractPower
	{
		/// <summary>
		/// One thrown projectile with its sprite, trail and shadow. Launch must come before Update,
		/// Stop and Resume, because it creates the timer and the area effect they use.
		/// </summary>
		public class Shuriken : IDisposable
		{
			private bool m_bFinished;
			private Vector2 m_vStartPosition;
			private Vector2 m_vVelocity;
			private Vector2 m_vPosition;
			private Vector2 m_vDest;
			private Vector2 m_vShadowPosition;
			private MultipleAreaEffect m_pPowerAreaEffect;
			private BoxAreaEffect m_pAreaEffect;
			
			private BaseAnimatedTile m_pShurikenTile;
			private BaseAnimatedTile m_pShurikenShadow;
			private BaseAnimatedTile m_pTrail;
			private Scene m_pScene;
			private TimeManager m_oInnerTime;
			private BoxAreaEffect m_pModelAreaEffect;

			private float m_fAngle;

			public Shuriken(Scene oScene, MultipleAreaEffect pAreaEffect, BoxAreaEffect pModel)
			{
				m_pPowerAreaEffect = pAreaEffect;
				m_pModelAreaEffect = pModel;
				m_pScene = oScene;
				m_bFinished = false;
				m_pShurikenTile = oScene.GetTilesBank().CreateTilesByIdentifier("Shuriken", true) as BaseAnimatedTile;
				m_pTrail = oScene.GetTilesBank().CreateTilesByIdentifier("ShurikenTailAlpha", true) as BaseAnimatedTile;
				m_pShurikenShadow = oScene.GetTilesBank().CreateTilesByIdentifier("ShurikenShadow", true) as BaseAnimatedTile;
			}

			public void Stop()
			{
				m_oInnerTime.Stop();
			}

			public void Resume()
			{
				m_oInnerTime.Resume();
			}

			public void Dispose()
			{
				UnregisterAreaEffect();

				m_pScene.GetRenderer().UnregisterDisplayable(m_pShurikenTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
				m_pScene.GetRenderer().UnregisterDisplayable(m_pTrail, eRenderingPoolOperationType.ePoolOperationsOpaque);
				m_pScene.GetRenderer().UnregisterDisplayable(m_pShurikenShadow, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector);

				m_pShurikenTile.Dispose();
				m_pShurikenTile = null;
				m_pTrail.Dispose();
				m_pTrail = null;
				m_pShurikenShadow.Dispose();
				m_pShurikenShadow = null;
			}

			public void Launch(Vector2 vShootPosition, Vector2 vVelocity, Vector2 vDest)
			{
				RegisterAreaEffect();
				
				m_oInnerTime = new TimeManager();

				m_vStartPosition = vShootPosition;
				m_vPosition = vShootPosition;
				m_vVelocity = vVelocity;
				m_vDest = vDest;

				m_pShurikenTile.Position = new Vector3(m_vPosition, m_vPosition.Y);
				m_pShurikenTile.PlayAnimation("shuriken1", null);

				// Trail angle in degrees from the direction's slope. Atan returns values between
				// -90 and 90, so 180 is added when X is positive and Y is negative; (0.6, -0.8)
				// gives atan(-1.33) = -53.13, plus 180 = 126.87. A zero X would divide by zero, so
				// that case takes 90 directly.
				Vector2 vDir = m_vVelocity.Normalize();
				float ax = vDir.X;
				float ay = vDir.Y;
				if (ax == 0.0f)
				{
					m_fAngle = 90.0f;
				}
				else
				{
					float fTan = ay / ax;
					m_fAngle = (float)System.Math.Atan((double)fTan) * 180.0f / 3.1415927f + ((ax > 0 && ay < 0) ? 180 : 0);
				}

				// The trail rotates about its own origin, which sits on the shuriken. It starts at
				// scale 0 so that ScaleTrail can grow it without drawing a full-size first frame.
				m_pTrail.ZRotationPivot = new Vector2(0.0f, 0.0f);
				m_pTrail.SetZAxisRotation(m_fAngle);
				m_pTrail.Position = new Vector3(m_vPosition, m_vPosition.Y);
				m_pTrail.SetScale(0.0f);
				
				m_pTrail.PlayAnimation("traine_alpha1", null);

				m_pScene.GetRenderer().RegisterDisplayable(m_pShurikenTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
				m_pScene.GetRenderer().RegisterDisplayable(m_pTrail, eRenderingPoolOperationType.ePoolOperationsOpaque);
				m_pScene.GetRenderer().RegisterDisplayable(m_pShurikenShadow, eRenderingPoolOperationType.ePoolOperationsBackgroundProjector);

				ScaleTrail(true);
			}

			public bool Update()
			{
				// Position is recomputed from the launch point and the total elapsed time rather
				// than accumulated, so pausing the timer freezes the shuriken in place.
				m_vPosition = m_vStartPosition + m_oInnerTime.GetTimeElapsedInSeconds() * m_vVelocity;
				float fShadowDelta = 30.0f;
				// The shadow sits 30 units below the sprite and uses a fixed Z of -10000, while
				// the sprite and trail use their Y as Z.
				m_vShadowPosition = new Vector2(m_vPosition.X, m_vPosition.Y - fShadowDelta);
				m_pAreaEffect.SetCenterPosition(new Vector2(m_vPosition.X, m_vPosition.Y));

				m_pShurikenTile.Update();
				m_pShurikenTile.Position = new Vector3(m_vPosition, m_vPosition.Y);

				m_pShurikenShadow.Update();
				m_pShurikenShadow.Position = new Vector3(m_vShadowPosition, -10000);

				m_pTrail.Update();
				m_pTrail.Position = new Vector3(m_vPosition, m_vPosition.Y);

				// Going below y = -100, or any hit recorded by this shuriken's box, ends it. The
				// shadow is removed and the trail starts shrinking at once, while the sprite stays
				// registered until the owner calls Dispose.
				bool bFinish = m_vPosition.Y < -100 || m_pAreaEffect.GetNbHit() != 0;

				if (bFinish)
				{
					m_pScene.GetRenderer().UnregisterDisplayable( m_pShurikenShadow , eRenderingPoolOperationType.ePoolOperationsBackgroundProjector);
					ScaleTrail(false);
					m_bFinished = true;
				}

				return m_bFinished;
			}

			private void ScaleTrail(bool scaleIn)
			{
				// Lerps from 0 to 1 (in) or from 1 to 0 (out) over the configured duration,
				// writing each value into the trail's SetScale; the transition is then registered
				// with the scene's transition manager.
				BasicTransition pTrans = new FloatLerpTransition(scaleIn ? 0.0f : 1.0f, scaleIn ? 1.0f : 0.0f, m_pTrail.SetScale, ConfPowers.F_SLIDE_DOWN_SHURIKEN_SCALE_DURATION);
				pTrans.Start();
				m_pScene.GetTransitionManager().RegisterTransition(pTrans);
			}

			private void UnregisterAreaEffect()
			{
				// Detaches this shuriken's box from the shared MultipleAreaEffect, so it stops
				// registering hits.
				m_pPowerAreaEffect.RemoveAreaEffect(m_pAreaEffect);
				m_pAreaEffect = null;
			}

			private void RegisterAreaEffect()
			{
				// Each shuriken gets a fresh box sized like the power's model effect, so several
				// can be in flight, each with its own hit count.
				m_pAreaEffect = new BoxAreaEffect();
				m_pAreaEffect.SetBoxSize(m_pModelAreaEffect.GetSize());
				m_pPowerAreaEffect.AddAreaEffect(m_pAreaEffect);
			}
		}

		protected WWIIMap m_pWWIIMap;
		protected Vector2 m_vGestureVector;
		/// <summary>
		/// Shurikens in flight; an entry is disposed and removed as soon as its Update reports that
		/// it has finished.
		/// </summary>
		protected List<Shuriken> m_oShurikens;

		protected float m_fVelocity;
		/// <summary>
		/// Set once the aim point passes y = -100; no more shurikens are thrown after that.
		/// </summary>
		protected bool m_bMoveCompleted;
		/// <summary>
		/// Seconds accumulated since the last throw began, compared with the configured interval.
		/// </summary>
		protected float m_fTimeSinceLastLaunch;
		
		/// <summary>
		/// Point on the gesture line, 50 units below the bunker's Y, where the ninja stands and
		/// every shuriken starts.
		/// </summary>
		protected Vector2 m_vShootPosition;
		/// <summary>
		/// Aim point moving from m_vShootPosition along m_vVelocity; each new shuriken is aimed at
		/// it.
		/// </summary>
		protected Vector2 m_vPosition;
		protected Vector2 m_vVelocity;
		protected Vector2 m_vStartPosition;

		// Point permettant d'afficher au joueur son score
		protected Vector2 m_vShowScorePosition;
		// Animation string
		protected string m_sStand;
		// Animated Tiles
		protected BaseAnimatedTile m_pNinjaTile;
		protected BaseAnimatedTile m_pCloudTile;

		public SlideDown_Shuriken(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager) :
			base("SlideDown_Shuriken", oScreenCharacter, PowerType.E_POWER_GUNMAN_SECOND, oScene, pPowerManager)
		{
			m_oShurikens = new List<Shuriken>();
			m_pWWIIMap = pWWIIMap;
			m_fVelocity = ConfPowers.F_SLIDE_DOWN_SHURIKEN_VELOCITY;
			m_pNinjaTile = m_pScene.GetTilesBank().CreateTilesByIdentifier("Ninja", true) as BaseAnimatedTile;
			m_pCloudTile = m_pScene.GetTilesBank().CreateTilesByIdentifier("Cloud", true) as BaseAnimatedTile;
		}

		/// <summary>
		/// Tiles are unregistered before they are disposed. Then each shuriken is disposed, which
		/// takes its box out of the shared area effect, and only after that does the base class
		/// clean up.
		/// </summary>
		public override void Dispose()
		{
			m_pScene.GetRenderer().UnregisterDisplayable(m_pNinjaTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
			m_pScene.GetRenderer().UnregisterDisplayable(m_pCloudTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
			m_pNinjaTile.Dispose();
			m_pCloudTile.Dispose();
			m_pNinjaTile = null;
			m_pCloudTile = null;

			foreach (Shuriken pShuriken in m_oShurikens)
			{ pShuriken.Dispose(); }
			m_oShurikens.Clear();
			m_oShurikens = null;

			base.Dispose();
		}

        public override Vector2 GetImpactPosition()
        {
            return m_vShowScorePosition;
        }

		#region state changing
		protected override bool IsFinished()
		{
			// Both conditions are needed: shurikens still in flight keep the power alive after
			// throwing stops.
			return m_bMoveCompleted && m_oShurikens.Count == 0;
		}

		public override void CreateAreaEffect()
		{
			// A container rather than a single box, since each Shuriken adds and removes its own
			// BoxAreaEffect here.
			m_pPowerAreaEffect = new MultipleAreaEffect();
		}

        public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
        {
            // Gestures are accepted only while idle, so a gesture during a running power does not
            // change its path.
            if (GetState() == PowerState.E_POWER_STATE_IDLE)
            {
                SetState(eState);
                
                SingleSlideDownGesture pSlideGesture = (SingleSlideDownGesture)pGesture;
                m_vStartPosition = pSlideGesture.GetStartingPoint();
                // The gesture vector is normalised and scaled to the configured speed, so only its
                // direction counts.
                m_vVelocity = pSlideGesture.GetGestureVector();
                m_vVelocity = m_vVelocity.Normalize();
                m_vVelocity *= m_fVelocity;
                
                Line pGestureLine = new Line(m_vStartPosition, m_vStartPosition + m_vVelocity);
                // X where the gesture line meets y = 480, returned as the impact position for the
                // score. Start (100, 600) with direction (0.6, -0.8) gives 100 + 0.6 * (-120) /
                // (-0.8) = 190.
                m_vShowScorePosition = new Vector2(m_vStartPosition.X + m_vVelocity.X * (480 - m_vStartPosition.Y) / m_vVelocity.Y, 480);
                
                float fYBunker = m_pWWIIMap.GetBunkerController().GetPosition().Y - 50.0f;
                m_vShootPosition.Y = fYBunker;
                m_vShootPosition.X = pGestureLine.GetXValue(fYBunker);

                m_sStand = FindStand();
            }
        }

		private string FindStand()
		{
			// Angle in degrees between the direction and straight down (-Y), negated when X is
			// negative. Both vectors have length 1, so the cosine is just the dot product; (0.6,
			// -0.8) gives dot 0.8 and acos 36.87, which is 15 or more, so sideLeft.
			Vector2 v1 = m_vVelocity.Normalize();
			Vector2 v2 = -Vector2.UnitY;
			float dot = v1.Dot(v2);
			float cosAngle = dot / ( v1.Length() * v2.Length() );
			float angle_deg = (float)Math.Acos(cosAngle) * 57.29577951f;// convert to angle from cosinus
			if (v1.X < 0)
				angle_deg = -angle_deg;
	
			// Less than 15 degrees either side of straight down picks a front pose, and anything
			// wider picks a side pose, with the sign choosing left or right.
			if (angle_deg >= 0 && angle_deg < 15)
			{
				return "frontLeft";
			}
			else if (angle_deg >= 15)
			{
				return "sideLeft";
			}
			else if (angle_deg < 0 && angle_deg > -15)
			{
				return "frontRight";
			}
			else
			{
				return "sideRight";
			}
		}

        protected override void OnLaunch()
		{
			// The cloud appears at the shoot point first. When cloud1 ends, the ninja appears in
			// its idle pose for the stand and cloud2 plays, after which the cloud is unregistered.
			m_pScene.GetRenderer().RegisterDisplayable(m_pCloudTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
			m_pCloudTile.Position = new Vector3(m_vShootPosition, 0);

			AbstractBasicSoundEffect pSoud = m_pSoundEngine.GetEffectByName("NinjaCloud_1", SoundType.SOUND_TYPE_EFFECT, this);
			if (pSoud != null)
			{
				pSoud.Start();
				m_vPlayedEffects.Add(pSoud);
				m_pSoundEngine.ReleaseASoundEffect(pSoud,this);
			}

			m_pCloudTile.PlayAnimation("cloud1", delegate(string cloudAnim1)
				{
					m_pCloudTile.PlayAnimation("cloud2", delegate(string cloudAnim2)
						{
							m_pScene.GetRenderer().UnregisterDisplayable(m_pCloudTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
						});
					m_pScene.GetRenderer().RegisterDisplayable(m_pNinjaTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
					m_pNinjaTile.Position = new Vector3(m_vShootPosition, m_vShootPosition.Y);
					m_pNinjaTile.PlayAnimation("shurikenthrower_"+m_sStand + "1", null);
				});

			// Cleared so that OnUpdateRunning starts moving the aim point and throwing.
			m_bMoveCompleted = false;
		}

        protected override void PlayLaunchAudio()
		{
            // Play one sound
			AbstractBasicSoundEffect pSoud = m_pSoundEngine.GetEffectByName("Shuriken_Start", SoundType.SOUND_TYPE_EFFECT, this);
			if (pSoud != null)
			{
				pSoud.Start();
				m_vPlayedEffects.Add(pSoud);
				m_pSoundEngine.ReleaseASoundEffect(pSoud, this);
			}
		}

        protected override void OnFinish()
        {
			// Reverse of OnLaunch: once cloud1 ends, the second cloud sound plays and the ninja is
			// removed, then cloud2 plays before the cloud is removed too.
			m_pScene.GetRenderer().RegisterDisplayable(m_pCloudTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
			m_pCloudTile.Position = new Vector3(m_vShootPosition, 0);
			m_pCloudTile.PlayAnimation("cloud1", delegate(string cloudAnim1)
				{
					AbstractBasicSoundEffect pSoud = m_pSoundEngine.GetEffectByName("NinjaCloud_2", SoundType.SOUND_TYPE_EFFECT, this);
					if (pSoud != null)
					{
						pSoud.Start();
						m_vPlayedEffects.Add(pSoud);
						m_pSoundEngine.ReleaseASoundEffect(pSoud, this);
					}

					m_pScene.GetRenderer().UnregisterDisplayable(m_pNinjaTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
					m_pCloudTile.PlayAnimation("cloud2", delegate (string cloudAnim2) { m_pScene.GetRenderer().UnregisterDisplayable(m_pCloudTile, eRenderingPoolOperationType.ePoolOperationsOpaque); });
				});
        }

		public override void ForcedUpdate()
		{
			// Only the cloud advances here; the ninja and the shurikens advance in
			// OnUpdateRunning.
			m_pCloudTile.Update();
		}
		#endregion

		#region update during states
		protected override void OnUpdateWaitingStrike()
		{
			// There is no wait: the strike starts on the first update in this state.
			Strike();
		}

		protected override void OnUpdateRunning()
		{
			m_pNinjaTile.Update();

			// Finished shurikens are collected first and removed after the loop, because removing
			// from a List while enumerating it with foreach throws.
			List<Shuriken> oShurikenToDelete = new List<Shuriken>();

			foreach (Shuriken pShuriken in m_oShurikens)
				{
					bool bIsExpiride = pShuriken.Update();
					if (bIsExpiride)
						oShurikenToDelete.Add(pShuriken);
				}

			foreach (Shuriken pShuriken in oShurikenToDelete)
			{
				pShuriken.Dispose();
				m_oShurikens.Remove(pShuriken);
			}
			oShurikenToDelete.Clear();

			if (!m_bMoveCompleted)
			{
				// The aim point is derived from the power's current time rather than stepped, so
				// it always stays on the gesture line.
				m_vPosition = m_vShootPosition + m_vVelocity * m_fPowerCurrentTime;
				m_bMoveCompleted = m_vPosition.Y < -100;
				m_fTimeSinceLastLaunch += m_oDeltaTime.GetTimeElapsedInSeconds();

				// Once the interval is exceeded the counter restarts and the throw pose plays. The
				// shuriken is launched only when that animation ends, and then the idle pose
				// resumes.
				if (m_fTimeSinceLastLaunch > ConfPowers.F_SLIDE_DOWN_SHURIKEN_TIME_BETWEEN_SHOTS)
				{
					m_fTimeSinceLastLaunch = 0.0f;

					m_pNinjaTile.PlayAnimation("shurikenthrower_" + m_sStand + "2", 
						 (string sAnimationName1) =>
						 {
							LaunchNewShuriken();
							m_pNinjaTile.PlayAnimation("shurikenthrower_" + m_sStand + "1", null);
						 } );
				}
			}
		}
		#endregion

		public override void Stop()
		{
			// Shuriken timers are paused separately from the base timers here, and resumed in
			// Start.
			foreach (Shuriken pShuriken in m_oShurikens)
			{
				pShuriken.Stop();
			}

			base.Stop();
		}

		public override void Start()
		{
			foreach (Shuriken pShuriken in m_oShurikens)
			{
				pShuriken.Resume();
			}

			base.Start();
		}

		private void LaunchNewShuriken()
		{
			Shuriken pShuriken = new Shuriken(m_pScene, m_pPowerAreaEffect as MultipleAreaEffect, m_pPowerAreaEffectModel as BoxAreaEffect);
			// m_vPosition minus m_vShootPosition is m_vVelocity times the power's time, so after
			// normalising and rescaling, the shuriken flies along the gesture direction at the
			// configured speed.
			Vector2 vDir = m_vPosition - m_vShootPosition;
			vDir = vDir.Normalize();
			vDir *= m_fVelocity;
			pShuriken.Launch(m_vShootPosition, vDir, m_vPosition);
			m_oShurikens.Add(pShuriken);
			
			AbstractBasicSoundEffect pSoud = null;
			// The throw sound is started, recorded in m_vPlayedEffects and handed back to the
			// sound engine, in the same way as this class's other sounds.
			pSoud = m_pSoundEngine.GetEffectByName("Shuriken_Throw", SoundType.SOUND_TYPE_EFFECT, this);
			if (pSoud != null)
			{
				pSoud.Start();
				m_vPlayedEffects.Add(pSoud);
				m_pSoundEngine.ReleaseASoundEffect(pSoud, this);
			}
		}
	}
}
