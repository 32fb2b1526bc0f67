/*
 * Runs a swipe-triggered air strike: a plane flies along a quadratic Bezier curve across the
 * screen while its shadow follows a horizontal line on the ground. GestureDetected records the
 * swipe start and direction, OnStrike sets how many extra passes to fly and calls StartPower,
 * which builds the line and curve for one pass. OnUpdateRunning then moves the plane and its
 * trailing area effect, starts the napalm animation and later three fireballs, and between passes
 * counts down 40 updates before flipping direction. Each fireball adds its own circle to the
 * shared MultipleAreaEffect and removes it when done; the power finishes only after the last pass
 * and the last fireball.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;

namespace HillsOfGloryPSM
{
	public class SlideHorizontal_Napalm :
		AbstractPower
	{
		/// <summary>
		/// Holds the number of extra Loop replays per level, read at index level minus one by
		/// SetCurrentLevel. There are iLevelCount entries. For example, level 10 reads index 9,
		/// which is 3, so the third fireball of a strike gets 3 + 2 = 5.
		/// </summary>
		public static readonly int[] iLoopCount = new int[] {
			0, 															// 0
			0, 															// 1
			0, 															// 2
			0, 															// 3
			0, 															// 4
			0, 															// 5
			2, 															// 6
			2, 															// 7
			2, 															// 8
			3, 															// 9
			4, 															// 10
			4, 															// 11
			4, 															// 12
			5, 															// 13
			5,															// 14
			5,															// 15
			6,															// 16
			6
		};

		/// <summary>
		/// One fireball. Its tile plays Appears, then Loop repeatedly, then Disappears, each step
		/// chained through animation callbacks. While it lives, its circular effect is part of the
		/// power's composite effect area.
		/// </summary>
		public class InnerExplosion
		{
			public BaseAnimatedTile pTile;
			public GlobalAreaEffect pArea;
			/// <summary>
			/// Set by SetFinished and polled by OnUpdateRunning, which then unregisters the tile,
			/// releases it and drops the fireball.
			/// </summary>
			public bool m_bIsFinished;
			public int m_iMaxLoop;
			public int m_iLoopCount;
			private AbstractPower m_pPower;
			private GlobalAreaEffect m_pPowerAreaEffect;

			/// <summary>
			/// The cast needs the power's effect area to be the MultipleAreaEffect built in
			/// CreateAreaEffect. The circle is added right here, so it is active before the tile
			/// has even appeared.
			/// </summary>
			public InnerExplosion(AbstractPower pPower, Vector2 pPosition)
			{
				m_pPower = pPower;

				m_bIsFinished = false;
				m_iLoopCount = 0;
				// This is only a default; OnUpdateRunning overwrites it with the level count plus
				// the fireball's index.
				m_iMaxLoop = 10;

				m_pPowerAreaEffect = new CircleAttenuatedAreaEffect(35.0f, 0.7f);
				m_pPowerAreaEffect.SetCenterPosition(pPosition);

				/*
				 * Takes people down, and draws
				 */
				(m_pPower.GetEffectArea() as MultipleAreaEffect).AddAreaEffect(m_pPowerAreaEffect);
			}

			/// <summary>
			/// Callback of the Appears animation. pTile is assigned in OnUpdateRunning just after
			/// that animation is started.
			/// </summary>
			public void StartLoop(string sUnused)
			{
				pTile.PlayAnimation("Loop", LoopFinished);
			}

			/// <summary>
			/// Each finished Loop bumps the counter, and Loop replays until the counter exceeds
			/// m_iMaxLoop. With m_iMaxLoop 3 the counter goes 1, 2, 3, 4, so Loop plays four times
			/// before Disappears.
			/// </summary>
			public void LoopFinished(string sUnused)
			{
				m_iLoopCount++;
				if (m_iLoopCount > m_iMaxLoop)
				{
					pTile.PlayAnimation("Disappears", SetFinished);
				}
				else
					pTile.PlayAnimation("Loop", LoopFinished);
			}

			/// <summary>
			/// The circle is removed from the composite before it is disposed, so the composite no
			/// longer holds it. Setting m_bIsFinished afterwards lets OnUpdateRunning release the
			/// tile.
			/// </summary>
			public void SetFinished(string sUnused)
			{
				/*
				 * Stop drawing explosions
				 */
				(m_pPower.GetEffectArea() as MultipleAreaEffect).RemoveAreaEffect(m_pPowerAreaEffect);
				m_pPowerAreaEffect.Dispose();
				m_pPowerAreaEffect = null;

				// avertir le power quand tout est fini pour supprimer l'effectArea
				m_bIsFinished = true;
			}
		}

		#region SLIDEHORIZONTAL_NANPALM FIELDS
		
		/// <summary>
		/// Equals the length of iLoopCount; SetCurrentLevel clamps the level to it before indexing.
		/// </summary>
		public const int iLevelCount = 18;

		protected Vector2 m_vScreenSize;

		protected Vector2 m_vStartPosition;

		protected AbstractImpactTile m_pBunkerShootTile;

		protected float m_fTimeSinceLastImpact;

		// sens et vitesse du pick-up en pixels par seconde
		protected float m_fVelocity;

		// vecteur vitesse du mouvement du pickup
		protected Vector2 m_vVelocity;

		// position courante du pickup
		protected Vector2 m_vPosition;

		// courbe de d√©placement de l'avion
		protected QuadraticBezierCurve m_pCurve;

		// position de l'avion mobile
		protected Vector2 m_vPlanePosition;

		// position de l'ombre
		protected Vector2 m_vShadowPosition;

		// dimension de l'avion
		protected Vector2 m_vPlaneSize;

		// dimension de l'ombre
		protected Vector2 m_vPlaneShadowSize;

		// le tile qui contient l'avion
		protected BaseTile m_pPlane;

		// ombre
		protected BaseTile m_pPlaneShadow;

		// napalm
		protected BaseTile m_pNapalmExplode;
		protected BaseTile m_pNapalmExplodeLeft;
		protected BaseTile m_pNapalmExplodeRight;

		// valeur courante de la progression selon la courbe
		protected float m_fCurrentParametricValue;

		// indique que l'action est terminee
		protected bool m_bIsFinished;

		protected bool m_bIsFreezed;

		// droite porteuse des 3 explosions de napalm et de la trajectoire de l'avion
		protected Line m_pLine;

		// map du jeu
		protected WWIIMap m_pWWIIMap;

		// indique que l'on vient de la gauche
		protected bool m_bFromLeft;

		// page gauche de l'avion
		protected BaseTile m_pPlaneLeft;

		// page gauche ombre avion
		protected BaseTile m_pPlaneShadowLeft;

		// page droite de l'avion
		protected BaseTile m_pPlaneRight;

		// page droite ombre de l'avion
		protected BaseTile m_pPlaneShadowRight;

		/// <summary>
		/// True while the napalm animation plays, and only then does DisplayExplosion draw it.
		/// While it is set, OnUpdateRunning also holds back the end-of-pass check.
		/// </summary>
		protected bool m_bShowNapalm;

		/// <summary>
		/// Makes the napalm start at most once per pass; StartPower resets it.
		/// </summary>
		protected bool m_bNapalmAnimPlayed;

		/// <summary>
		/// The point where the swipe line crosses X 320. It is returned as the impact position and
		/// is the centre that fireballs scatter around.
		/// </summary>
		protected Vector2 m_vShowScorePosition;

		/// <summary>
		/// Extra passes left after the current one; set in OnStrike and decremented at the end of
		/// each pass.
		/// </summary>
		protected int m_iRoundTripCount;

		/// <summary>
		/// Countdown in updates between passes; while it is nonzero the plane does not move.
		/// </summary>
		protected int m_iWaiting;

		protected List<InnerExplosion> m_pCurrentExplosions;

		protected int m_iExplosionMaxLoop;

		/// <summary>
		/// Makes the fireballs spawn only once per pass.
		/// </summary>
		protected bool m_bHasStartedFire;

		protected GlobalAreaEffect m_pAreaOfEffectModel;

		/// <summary>
		/// Registered in the opaque pool when the napalm starts and drawn through DisplayExplosion;
		/// OnFinish unregisters it.
		/// </summary>
		protected CallBackRenderable m_oNapalmRenderer;
		
		#endregion

		/// <summary>
		/// Both left and right plane, shadow and napalm tiles are created up front, so a direction
		/// change only swaps references. The right-facing set is the default until a gesture picks
		/// a side.
		/// </summary>
		public SlideHorizontal_Napalm(List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base("SlideHorizontal_Napalm", oScreenCharacter, PowerType.E_POWER_ARTILLERYMAN_SECOND, oScene, pPowerManager)
		{
			m_oNapalmRenderer = new CallBackRenderable(0.0f, DisplayExplosion);
			m_pCurrentExplosions = new List<InnerExplosion>();
			m_pBunkerShootTile = null;
			m_pWWIIMap = pWWIIMap;

			m_fVelocity = ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_VELOCITY;

			m_bIsFreezed = false;

			m_fTimeBeforeStrike = 0.0f;
			m_bWaitEndRunning = true;

			m_vScreenSize = AppMain.application.Graphic.QueryDeviceSize();

			TilesBank pTilesBank = oScene.GetTilesBank();

			m_pPlaneRight = pTilesBank.CreateTilesByIdentifier("FLYING_Plane_Right", true);
			m_pPlaneShadowRight = pTilesBank.CreateTilesByIdentifier("FLYING_Plane_Shadow_Right", true);

			m_pPlaneLeft = pTilesBank.CreateTilesByIdentifier("FLYING_Plane_Left", true);
			m_pPlaneShadowLeft = pTilesBank.CreateTilesByIdentifier("FLYING_Plane_Shadow_Left", true);

			m_pNapalmExplodeLeft 	= pTilesBank.CreateTilesByIdentifier("SPECIAL_Napalm", true);
			m_pNapalmExplodeRight 	= pTilesBank.CreateTilesByIdentifier("SPECIAL_Napalm_FlipX", true);
			m_pNapalmExplode 		= m_pNapalmExplodeLeft;

			m_vPlaneSize = m_pPlaneRight.GetSize();
			m_vPlaneShadowSize = m_pPlaneShadowRight.GetSize();

			m_fCurrentParametricValue = 0.0f;

			m_pCurve = null;

			m_pPlaneShadow 	= m_pPlaneShadowRight;
			m_pPlane		= m_pPlaneRight;
		}

		/// <summary>
		/// Disposes the two plane tiles and empties the fireball list before the base cleanup.
		/// </summary>
		public override void Dispose()
		{
			m_pPlaneRight.Dispose();
			m_pPlaneRight = null;
			m_pPlaneLeft.Dispose();
			m_pPlaneLeft = null;

			m_pCurrentExplosions.Clear();
			m_pCurrentExplosions = null;
			
			base.Dispose();
		}

		/// <summary>
		/// Requiring the fireball list to be empty lets the fire outlive the plane's last pass.
		/// </summary>
		protected override bool IsFinished()
		{
			return m_bIsFinished && m_pCurrentExplosions.Count == 0;
		}

		// surcharge pour la gestion special (slide) de la cr√©ation de l'effet de zone (traverse les archers)
		public override void CreateAreaEffect()
		{
			m_pPowerAreaEffect = new MultipleAreaEffect();
			(m_pPowerAreaEffect as MultipleAreaEffect).AddAreaEffect(m_pPowerAreaEffectModel);
		}

		/// <summary>
		/// Acts only from the idle state. A swipe with positive X selects the Left tile set, so the
		/// plane enters from the left. The velocity is the swipe direction scaled to m_fVelocity.
		/// The score point solves the swipe line at X 320: a start of (100, 200) with direction (4,
		/// 1) gives Y = 200 + 1 × 220 / 4 = 255.
		/// </summary>
		public override void GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			if (GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				SetState(eState);

				SingleHorizontalGesture pSlideGesture = (pGesture as SingleHorizontalGesture);

				m_vStartPosition = pSlideGesture.GetStartingPoint();

				// Simplification : On cr√©√© une droite passant par le point de d√©part et le point d'arriver
				// la formule du coefficient directeur est : (y2 - y1)/(x2- x1)
				// ici on l'affine en choisissant un point proche de celui de d√©part

				if (pSlideGesture.GetGestureVector().X > 0.0f)
				{
					m_bFromLeft = true;
					m_pNapalmExplode = m_pNapalmExplodeLeft;
					m_pPlane = m_pPlaneLeft;
					m_pPlaneShadow = m_pPlaneShadowLeft;
				}
				else
				{
					m_bFromLeft = false;
					m_pNapalmExplode = m_pNapalmExplodeRight;
					m_pPlane = m_pPlaneRight;
					m_pPlaneShadow = m_pPlaneShadowRight;
				}

				m_vVelocity = pSlideGesture.GetGestureVector();
				m_vVelocity = m_vVelocity.Normalize();
				m_vVelocity = m_vVelocity * m_fVelocity;

				// calcule de l'endroit ou sera affiche le score
				m_vShowScorePosition = new Vector2(320.0f, m_vStartPosition.Y
					+ m_vVelocity.Y * (320.0f - m_vStartPosition.X) / m_vVelocity.X);
			}
		}

		public override Vector2 GetImpactPosition()
		{
			return m_vShowScorePosition;
		}

		public override string GetHitAnimationName()
		{
			return "Fire";
		}

		/// <summary>
		/// Next(0, 1000) / 1000 lies between 0 and 0.999, so the result ranges from 1.0 to 2.998
		/// seconds.
		/// </summary>
		public override float GetHitAnimationDuration()
		{
			// duree randomisee pour l'animation des victimes
			Random oRandom = new Random();
			float fRandomDuration = oRandom.Next(0, 1000) / 1000.0f;

			return fRandomDuration * 2.0f + 1.0f;
		}

		public override CharacterController.ECharacterAnimationFlags GetHitAnimationFlags()
		{
			return CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION
				| CharacterController.ECharacterAnimationFlags.E_CHARACTER_ANIMATION_TIMED;
		}

		/// <summary>
		/// The base receives the unclamped level; only the table lookup is clamped. Level 25
		/// becomes 18 and reads iLoopCount[17], which is 6.
		/// </summary>
		public override void SetCurrentLevel(int iLevel)
		{
			base.SetCurrentLevel(iLevel);
			if (iLevel > iLevelCount)
				iLevel = iLevelCount;
			m_iExplosionMaxLoop = iLoopCount[iLevel - 1];
		}

		/// <summary>
		/// The plane sound is set to loop and recorded in m_vPlayedEffects before being handed back
		/// to the engine.
		/// </summary>
		protected override void PlayLaunchAudio()
		{
			AbstractBasicSoundEffect pSoundPlane = m_pSoundEngine.GetEffectByName("Plane", SoundType.SOUND_TYPE_EFFECT, this);
			if (pSoundPlane != null)
			{
			    pSoundPlane.Start();
				pSoundPlane.SetLooping(true);
				m_vPlayedEffects.Add(pSoundPlane);
				m_pSoundEngine.ReleaseASoundEffect(pSoundPlane, this);
			}
		}

		/// <summary>
		/// Parks the model effect and the plane tiles at (800, 800) until StartPower and the first
		/// update move them onto the path.
		/// </summary>
		protected override void OnLaunch()
		{
			// move ghost power
			m_pPowerAreaEffectModel.SetCenterPosition(new Vector2(800, 800));
			(m_pPowerAreaEffect as MultipleAreaEffect).AddAreaEffect(m_pPowerAreaEffectModel);

			m_pPlaneShadow.SetPosition(new Vector3(800, 800, 0.0f));
			m_pPlane.SetPosition(new Vector3(800, 800, 0.0f));

			m_fCurrentParametricValue = 0.0f;

			m_iWaiting = 0;
			m_bIsFinished = false;
		}

		protected override void OnUpdateWaitingStrike()
		{
			// on lance l'effet
			Strike();
		}

		/// <summary>
		/// Level 30 or below gives 1, 31–32 give 2, 33–37 give 3, and higher levels give 4. Because
		/// the count is decremented after each pass and the power finishes when it reaches zero, a
		/// count of 1 means two passes.
		/// </summary>
		protected override void OnStrike()
		{
			if (GetCurrentLevel() <= 30)
				m_iRoundTripCount = 1;
		    else if (GetCurrentLevel() <= 32)
		        m_iRoundTripCount = 2;
		    else if (GetCurrentLevel() <= 37)
		        m_iRoundTripCount = 3;
		    else
		        m_iRoundTripCount = 4;

			StartPower();
		}

		/// <summary>
		/// Fireballs that are done are collected first and removed after the loop, since the list
		/// cannot change during the foreach.
		/// </summary>
		protected override void OnUpdateRunning()
		{
			// teste si certaines explosions ne sont pas terminÈes
			List<InnerExplosion> pToBeRemoved = new List<InnerExplosion>();
			foreach (InnerExplosion pExp in m_pCurrentExplosions)
			{
				pExp.pTile.Update();
				if (pExp.m_bIsFinished)
				{
					m_pScene.GetRenderer().UnregisterDisplayable(pExp.pTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
					m_pScene.GetTilesBank().ReleaseReservedTile(pExp.pTile);
					pToBeRemoved.Add(pExp);
				}
			}
			foreach (InnerExplosion pExp in pToBeRemoved)
			{
				m_pCurrentExplosions.Remove(pExp);
			}
			pToBeRemoved.Clear();

			// When the countdown reaches zero, the power time is reset and StartPower rebuilds the
			// line and curve for the new direction.
			if (m_iWaiting > 0)
			{
				m_iWaiting--;

				if (m_iWaiting == 0)
				{
					m_fPowerCurrentTime = 0.0f;
					StartPower();
				}
			}
			else if (m_fCurrentParametricValue >= 1.0f && !m_bShowNapalm)
			{
				if (m_iRoundTripCount > 0)
				{
					m_pCurve = null;
					m_pLine = null;
					m_iWaiting = 40;
					m_iRoundTripCount--;
					// m_vStartPosition is kept, so the next pass reuses the same ground line,
					// score point and fireball centre.
					m_vPosition = m_vStartPosition;
					m_fCurrentParametricValue = 0.0f;

					m_bFromLeft = !m_bFromLeft;
					if (m_bFromLeft)
					{
						m_pNapalmExplode = m_pNapalmExplodeLeft;
						m_pPlane = m_pPlaneLeft;
						m_pPlaneShadow = m_pPlaneShadowLeft;
					}
					else
					{
						m_pNapalmExplode = m_pNapalmExplodeRight;
						m_pPlane = m_pPlaneRight;
						m_pPlaneShadow = m_pPlaneShadowRight;
					}

					m_vVelocity *= -1;
				}
				else
				{
					m_bIsFinished = true;
				}
			}
			else
			{
				m_vPosition = m_vStartPosition + m_fPowerCurrentTime * m_vVelocity;

				Vector3 vPlanePosition = new Vector3();
				Vector3 vTangent = new Vector3();
				// The plane is placed by the curve parameter; m_vPosition, computed just above,
				// does not place it.
				m_pCurve.GetPointAndTangentAtParametricValue(ref vPlanePosition, ref vTangent, m_fCurrentParametricValue);
				m_pPlane.SetPosition(vPlanePosition);

				Vector2 vTangent2D = new Vector2(vTangent.X, vTangent.Y);
				float fRot = 0;
				// For a right-to-left flight the tangent is negated before Atan2, so the angle is
				// measured from the reversed direction.
				if (!m_bFromLeft)
				{
					vTangent2D = vTangent2D * -1;
					fRot = 0.0f;
				}
				// Each update advances the parameter by a step that grows with it. Beyond 0.3 an
				// extra 2 × VELOCITY_2 × (t − 0.3) is added, so the plane speeds up along the
				// curve.
				m_fCurrentParametricValue += ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_VELOCITY + ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_VELOCITY_2 * m_fCurrentParametricValue;
				if (m_fCurrentParametricValue > 0.3f)
				{
					m_fCurrentParametricValue += ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_VELOCITY_2 * 2 * (m_fCurrentParametricValue - 0.3f);
				}
				m_pPlane.SetZAxisRotation((float)Math.Atan2(vTangent2D.Y, vTangent2D.X));

				// The line runs through the start point and a point 50 to its right, so it is
				// horizontal. The shadow's Y therefore stays at the start Y.
				Vector2 vShadowPosition = new Vector2(vPlanePosition.X, m_pLine.GetYValueFromX(vPlanePosition.X));

				m_pPlaneShadow.SetPosition(new Vector3(vShadowPosition, 0));
				// The model effect trails 100 pixels behind the shadow, on the side the plane came
				// from.
				if (m_bFromLeft)
					m_pPowerAreaEffectModel.SetCenterPosition(vShadowPosition - new Vector2(100, 0));
				else
					m_pPowerAreaEffectModel.SetCenterPosition(vShadowPosition + new Vector2(100, 0));

				// The napalm starts once the parameter passes 0.4, and its renderer is sorted by
				// the napalm tile's Z.
				if (!m_bShowNapalm && !m_bNapalmAnimPlayed && m_fCurrentParametricValue > 0.4f)
				{
					(m_pNapalmExplode as BaseAnimatedTile).PlayAnimation("DefaultAnimation", AnimOver);

					m_oNapalmRenderer.SetSortValue(m_pNapalmExplode.GetPosition().Z);
					m_pScene.GetRenderer().RegisterDisplayable(m_oNapalmRenderer, eRenderingPoolOperationType.ePoolOperationsOpaque);

					m_bShowNapalm = true;
					m_bNapalmAnimPlayed = true;
					m_bHasStartedFire = false;
				}

				// Fireballs spawn past parameter 0.7, and only if the napalm was started in this
				// pass.
				if (m_bNapalmAnimPlayed && m_fCurrentParametricValue > 0.7f && !m_bHasStartedFire)
				{
					m_bHasStartedFire = true;
					Random oRandom = new Random();
					for (int i = 0; i < 3; i++)
					{
						Vector3 vPos = new Vector3();
						float fRandomNumber = oRandom.Next(0, 1000) / 1000.0f;
						// The X offset spans −320 to 319.36 and the Y offset −15 to 14.97 around
						// the score point. Z copies the final Y for depth sorting.
						vPos.X = (fRandomNumber * 2.0f - 1.0f) * 320.0f;
						fRandomNumber = oRandom.Next(0, 1000) / 1000.0f;
						vPos.Y = (fRandomNumber * 2.0f - 1.0f) * 15.0f;
						vPos += new Vector3(m_vShowScorePosition, 0.0f);
						vPos.Z = vPos.Y;
						InnerExplosion pFireBall = new InnerExplosion(this, new Vector2(vPos.X, vPos.Y));
						m_pCurrentExplosions.Add(pFireBall);

						BaseAnimatedTile pExpl = m_pScene.GetTilesBank().AcquireReservedTile("EXPLOSION_Fire") as BaseAnimatedTile;
						pExpl.SetPosition(vPos);
						pExpl.PlayAnimation("Appears", pFireBall.StartLoop);

						m_pScene.GetRenderer().RegisterDisplayable(pExpl, eRenderingPoolOperationType.ePoolOperationsOpaque);
						
						pFireBall.pTile = pExpl;
						// Fireball i loops i more times than the level count, so the three
						// fireballs end one after another.
						pFireBall.m_iMaxLoop = m_iExplosionMaxLoop + i;
					}
				}
			}
		}

		/// <summary>
		/// Stops any bunker impact and takes the napalm renderer out of the opaque pool.
		/// </summary>
		protected override void OnFinish()
		{
			if (m_pBunkerShootTile != null)
			{
				m_pBunkerShootTile.StopImpact();
				m_pBunkerShootTile = null;
			}
			
			m_pScene.GetRenderer().UnregisterDisplayable(m_oNapalmRenderer, eRenderingPoolOperationType.ePoolOperationsOpaque);

			m_pCurve = null;
		}

		/// <summary>
		/// The plane is drawn only during the running-effect state; its shadow is drawn in the
		/// ground pass.
		/// </summary>
		public override void Display()
		{
			if (GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT)
			{
				m_pPlane.Update();
				m_pPlane.Display();
			}
			
			base.Display();
		}

		public override void DisplayBack()
		{
			base.DisplayBack();
		}

		public override void DisplayGround()
		{
			if (GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT)
			{
				m_pPlaneShadow.Update();
				m_pPlaneShadow.Display();
			}

			base.DisplayGround();
		}

		public override void DisplayDebug()
		{
			base.DisplayDebug();
		}

		/// <summary>
		/// Draw callback of m_oNapalmRenderer.
		/// </summary>
		protected void DisplayExplosion()
		{
			if (m_bShowNapalm)
			{
				m_pNapalmExplode.Update();
				m_pNapalmExplode.Display();
			}
		}

		// animation de napalm jouee
		protected void AnimOver(string sUnused)
		{
			m_bShowNapalm = false;
			PlayEndAudio();
		}

		/// <summary>
		/// Builds one pass. The start Y is clamped to be no greater than the bunker's Y, and the
		/// flight line is drawn through it. The curve starts at one screen edge and ends 200 pixels
		/// past the other, with its middle point at one third or two thirds of the width. Each
		/// point's Y is the line's Y plus a config offset.
		/// </summary>
		protected void StartPower()
		{
			Vector3 vBunkerPos = m_pWWIIMap.GetBunkerController().GetPosition();
			Vector2 vRefPos = new Vector2(vBunkerPos.X, vBunkerPos.Y);
			if (m_vStartPosition.Y > vRefPos.Y)
				m_vStartPosition.Y = vRefPos.Y;
			m_pLine = new Line(m_vStartPosition, m_vStartPosition + new Vector2(50.0f, 0.0f));

			m_vPosition = m_vStartPosition;

			m_fTimeSinceLastImpact = ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_VELOCITY;

			// creation de la courbe de BezierQuadratique
			if (!m_bFromLeft)
			{
				Vector2 vStart = new Vector2(m_vScreenSize.X, m_pLine.GetYValueFromX(m_vScreenSize.X) + ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_START_POINT_OFFSET_Y);
				Vector2 vMiddle = new Vector2(m_vScreenSize.X / 3, 
					m_pLine.GetYValueFromX(m_vScreenSize.X / 3) + ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_MIDDLE_POINT_OFFSET_Y);
				Vector2 vEnd = new Vector2(-200, m_pLine.GetYValueFromX(0) + ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_END_POINT_OFFSET_Y);

				m_pCurve = new QuadraticBezierCurve(new Vector3(vStart, 0.0f),
													new Vector3(vMiddle, 0.0f),
													new Vector3(vEnd, 0.0f));

				// d√©place la partie √©tir√©e pour rendre la trajectoire plus r√©aliste ?
				m_pCurve.ChangeControlPointWithMidPointContraint(new Vector3(vMiddle, 0.0f));

				m_pPlane = m_pPlaneRight;
				m_pPlaneShadow = m_pPlaneShadowRight;
			}
			else
			{
				Vector2 vStart = new Vector2(0, m_pLine.GetYValueFromX(0) + ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_START_POINT_OFFSET_Y);
				Vector2 vMiddle = new Vector2(2 * m_vScreenSize.X / 3, 
					m_pLine.GetYValueFromX(m_vScreenSize.X / 3) + ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_MIDDLE_POINT_OFFSET_Y);
				Vector2 vEnd = new Vector2(m_vScreenSize.X + 200, 
					m_pLine.GetYValueFromX(m_vScreenSize.X) + ConfPowers.F_SLIDE_HORIZONTAL_NAPALM_END_POINT_OFFSET_Y);

				m_pCurve = new QuadraticBezierCurve(new Vector3(vStart, 0.0f),
													new Vector3(vMiddle, 0.0f),
													new Vector3(vEnd, 0.0f));

				m_pCurve.ChangeControlPointWithMidPointContraint(new Vector3(vMiddle, 0.0f));

				m_pPlane = m_pPlaneLeft;
				m_pPlaneShadow = m_pPlaneShadowLeft;
			}

			// position initiale de l'avion 
			Vector3 vPoint = m_pCurve.GetPointAtParametricValue(0.0f);
			m_vPlanePosition = new Vector2(vPoint.X, vPoint.Y);

			// The napalm tile sits at X 0 with Z equal to the start Y. For right-to-left flights
			// it is moved 640 to the right with Z 0.
			Vector3 vNapalmStartPos = new Vector3(m_vStartPosition, 0f);
			vNapalmStartPos.X = 0.0f;
			vNapalmStartPos.Z = m_vStartPosition.Y;

			if (!m_bFromLeft)
			{
				m_pNapalmExplode.SetPosition(new Vector3(new Vector2(vNapalmStartPos.X, vNapalmStartPos.Y) + new Vector2(640, 0), 0));
			}
			else
			{
				m_pNapalmExplode.SetPosition(vNapalmStartPos);
			}

			m_bShowNapalm = false;
			m_bNapalmAnimPlayed = false;

			// The napalm explosion sound plays once per pass.
			AbstractBasicSoundEffect pExplosionSound = m_pSoundEngine.GetEffectByName("Explosion_NapalmLigne", SoundType.SOUND_TYPE_EFFECT, this);
			if (pExplosionSound != null)
			{
				pExplosionSound.Start();
				m_vPlayedEffects.Add(pExplosionSound);
				m_pSoundEngine.ReleaseASoundEffect(pExplosionSound, this);
			}
		}
	}
}
