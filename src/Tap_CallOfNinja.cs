/*
 * Summons ninjas at the tapped spot; each runs its own animation state machine and adds a box hit
 * area to one shared multiple area effect. GestureDetected reads the reload time and duration for
 * the current level, clamps the tap's Y to the bunker's Y and launches a ninja. ForcedUpdate
 * advances every ninja each frame and disposes those whose Update reports they are done, and the
 * power counts as finished once the list is empty. CreateAreaEffect must run before any launch,
 * because it captures the box size and creates the MultipleAreaEffect that each Ninja casts and
 * adds to.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	public class Tap_CallOfNinja : AbstractPower
	{
		/// <summary>
		/// Used only to read the bunker position that caps the tap's Y.
		/// </summary>
		protected WWIIMap 							m_pWWIIMap;
		/// <summary>
		/// Live ninjas; ForcedUpdate removes and disposes each one whose Update returns true.
		/// </summary>
		protected List<Ninja> 						m_oNinjas;
		/// <summary>
		/// Copied from the box model in CreateAreaEffect and given to every ninja as its hit box
		/// size.
		/// </summary>
		protected Vector2							m_vBoxSize;
		/// <summary>
		/// Both values are read from the level table on the tap that starts the power from idle.
		/// </summary>
		protected float								m_fPowerDuration;
		protected float								m_fPowerReloadTime;
		
		#region Constructor & destructor

		/// <summary>
		/// Only the list and map are set here; the shared area effect is built later in
		/// CreateAreaEffect.
		/// </summary>
		public Tap_CallOfNinja (List<List<HittableObject>> oScreenCharacter, Scene oScene, WWIIMap pWWIIMap, PowerManager pPowerManager)
			: base ("Tap_CallOfNinja", oScreenCharacter, PowerType.E_POWER_GUNMAN_FIRST, oScene, pPowerManager)
		{
			m_oNinjas = new List<Ninja> ();
			m_pWWIIMap = pWWIIMap;
		}

		public override void Dispose ()
		{
			m_oNinjas.Clear ();
			m_oNinjas = null;
			
			base.Dispose ();
		}

		#endregion Constructor & destructor
		
		#region virtual

		public override Vector2 GetImpactPosition()
		{
			return m_vGesturePosition;
		}
		
		/// <summary>
		/// The model must be a BoxAreaEffect or the cast throws; only its size is kept, and the
		/// live effect is a MultipleAreaEffect to which each ninja adds its own box.
		/// </summary>
		public override void				CreateAreaEffect()
		{
			BoxAreaEffect	pBoxArea;
			
			pBoxArea = (BoxAreaEffect)m_pPowerAreaEffectModel;
			m_vBoxSize = pBoxArea.GetSize ();
			m_pPowerAreaEffect = new MultipleAreaEffect();
		}
		
		public override void		GestureDetected(PowerState eState, AbstractGesture pGesture)
		{
			bool	bShouldSpawn = false;
			
			if(GetState() == PowerState.E_POWER_STATE_IDLE)
			{
				// Levels are 1-based, and levels past the table reuse the last entry: with 3
				// entries, level 5 takes index 2.
				if (m_iCurrentLevel <= m_pLevelParameters.m_oDescForeachLvL.Count){
					m_fPowerReloadTime = m_pLevelParameters.m_oDescForeachLvL [m_iCurrentLevel - 1].m_fReloadTime;
					m_fPowerDuration = m_pLevelParameters.m_oDescForeachLvL [m_iCurrentLevel - 1].m_fDuration;
				} else {
					int iLast = m_pLevelParameters.m_oDescForeachLvL.Count - 1;
					m_fPowerReloadTime = m_pLevelParameters.m_oDescForeachLvL [iLast].m_fReloadTime;
					m_fPowerDuration = m_pLevelParameters.m_oDescForeachLvL [iLast].m_fDuration;
				}
				
				SetState(eState);
				bShouldSpawn = true;
			}
			else if (GetState() == PowerState.E_POWER_STATE_RUNNING_EFFECT && m_fPowerCurrentTime > m_fPowerReloadTime)
			{
				m_fReloadRatio = 1.0f;
				m_fPowerCurrentTime = 0.0f;
				bShouldSpawn = true;
			}
			
			if(bShouldSpawn)
			{
				SingleTapGesture	pTapGesture;

				pTapGesture = (SingleTapGesture)pGesture;
				m_vGesturePosition = pTapGesture.GetGestureVector ();
				Vector3 vInputMax = m_pWWIIMap.GetBunkerController().GetPosition();
				// Caps Y at the bunker's Y, so a tap at Y 300 with the bunker at Y 200 spawns at Y
				// 200.
				if(m_vGesturePosition.Y > vInputMax.Y){
					m_vGesturePosition.Y = vInputMax.Y;
				}
				LaunchNinja();
			}
		}

		protected override bool		IsFinished()
		{
			// Stays false until each ninja, including its explosions, has finished and been
			// removed.
			return m_oNinjas.Count == 0;
		}

		protected override void		OnUpdateWaitingStrike()
		{
			Strike ();
		}

		public override void		ForcedUpdate ()
		{
			bool			bFinished;
			List<Ninja>		oDeadOnes;
			
			if (m_oNinjas.Count != 0) {
				// Ratio of time since the last launch to the reload time, clamped to 0..1; 1.5 s
				// of 3 s gives 0.5.
				m_fReloadRatio = m_oReloadTime.GetTimeElapsedInSeconds() / m_pTimeToReload.GetValue();
				if(m_fReloadRatio > 1.0f) m_fReloadRatio = 1.0f;
				if(m_fReloadRatio < 0.0f) m_fReloadRatio = 0.0f;
			}

			// Finished ninjas are collected first and removed after the loop, since removing from
			// a list inside its foreach throws.
			oDeadOnes = new List<Ninja> ();
			foreach (Ninja pNinja in m_oNinjas) {
				bFinished = pNinja.Update();
				if(bFinished)
				{
					oDeadOnes.Add(pNinja);
				}
			}
			foreach(Ninja pNinja in oDeadOnes)
			{
				pNinja.Dispose ();
				m_oNinjas.Remove(pNinja);
			}

			oDeadOnes.Clear ();
		}

		public override void		Stop()
		{
			foreach (Ninja pNinja in m_oNinjas) {
				pNinja.Stop();
			}
			
			base.Stop();
		}

		public override void Start ()
		{
			foreach (Ninja pNinja in m_oNinjas) {
				pNinja.Resume();
			}
			
			base.Start ();
		}

		#endregion

		#region Private Methods

		private void			LaunchNinja()
		{
			// Restarts the reload timer that ForcedUpdate measures the ratio against.
			m_oReloadTime = new TimeManager();

			Ninja	pNinja = new Ninja(m_pScene, (MultipleAreaEffect)m_pPowerAreaEffect, m_fPowerDuration, m_vBoxSize);
			pNinja.MakeAppear(m_vGesturePosition);
			m_oNinjas.Add(pNinja);
		}
		#endregion Private Methods

		#region Ninja

		/// <summary>
		/// States run eAppearing, then eWaitingFight, then eTransition and eFightingHard on hits. A
		/// truck or tank hit leads to eDragoon, and reaching the duration otherwise leads to
		/// eDisappearing. Update returns true only once OnFinish has run and every explosion is
		/// gone.
		/// </summary>
		public class Ninja : IDisposable
		{
			public enum eNinjaState
			{
				eAppearing = 0,
				eWaitingFight,
				/// <summary>
				/// Set while the stand2 animation plays; Update's switch ignores it, so hits aren't
				/// checked then.
				/// </summary>
				eTransition,
				eFightingHard,
				eDisappearing,
				eDragoon,
			}

			#region Ctor & dtor

			/// <summary>
			/// Tiles and the inner timer are created in MakeAppear, which must run before Update,
			/// Stop, Resume or Dispose.
			/// </summary>
			public Ninja (Scene oScene, MultipleAreaEffect pPowerAreaEffect, float duration, Vector2 boxSize) {
				m_pSoundEngine = AppMain.application.SoundEngine;
				m_vPlayedEffects = new List<AbstractBasicSoundEffect> ();
				m_pCurrentExplosions = new List<InnerExplosion> ();
				m_pScene = oScene;
				m_pPowerAreaEffect = pPowerAreaEffect;
				m_fDuration = duration;
				m_vBoxSize = boxSize;
			}

			public void Stop()
			{
				foreach (AbstractBasicSoundEffect pEffect in m_vPlayedEffects) {
					pEffect.Stop (false);
				}
				// The fight timer stays null until the first fight starts.
				if (m_oFightTimer != null)
					m_oFightTimer.Stop ();
				m_oInnerTimer.Stop ();
			}
			
			public void Resume ()
			{
				foreach (AbstractBasicSoundEffect oEffect in m_vPlayedEffects) {
					oEffect.Resume ();
				}
				if (m_oFightTimer != null)
					m_oFightTimer.Resume ();
				m_oInnerTimer.Resume ();
			}

			/// <summary>
			/// Unregisters both tiles before disposing them, then releases any explosion tiles
			/// still running and stops every played sound.
			/// </summary>
			public void Dispose()
			{
				ClearCloudTile ();
				ClearNinjaTile ();

				m_pCloudTile.Dispose ();
				m_pCloudTile = null;

				m_pNinjaTile.Dispose ();
				m_pNinjaTile = null;

				foreach (InnerExplosion pExp in m_pCurrentExplosions) {
					m_pScene.GetRenderer().UnregisterDisplayable(pExp.pTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
					m_pScene.GetTilesBank().ReleaseReservedTile(pExp.pTile);
				}
				m_pCurrentExplosions.Clear ();
				m_pCurrentExplosions = null;

				foreach (AbstractBasicSoundEffect oEffect in m_vPlayedEffects) {
					oEffect.Stop (false);
				}
				m_vPlayedEffects.Clear ();
			}
			#endregion

			#region public methods

			public void						 MakeAppear(Vector2 vPosition)
			{
				m_bFinished = false;
				m_iNbHit = 0;
				m_pNinjaTile = m_pScene.GetTilesBank ().CreateTilesByIdentifier ("Ninja", true) as BaseAnimatedTile;
				m_pScene.GetRenderer().RegisterDisplayable(m_pNinjaTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
				// Both tiles take the tap position with Z equal to Y.
				m_pNinjaTile.Position = new Vector3 (vPosition, vPosition.Y);
				
				m_pCloudTile = m_pScene.GetTilesBank ().CreateTilesByIdentifier ("Cloud", true) as BaseAnimatedTile;
				m_pScene.GetRenderer().RegisterDisplayable(m_pCloudTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
				m_pCloudTile.Position = new Vector3 (vPosition, vPosition.Y);

				m_oInnerTimer = new TimeManager ();
				PlayApparition ();
			}

			public bool						 Update ()
			{
				// Once the duration passes, disappearance starts a single time; the eDisappearing
				// check stops it restarting, and eDragoon is excluded so its own ending runs.
				if (m_oInnerTimer.GetTimeElapsedInSeconds () > m_fDuration && m_eState != eNinjaState.eDragoon) {
					if(m_eState != eNinjaState.eDisappearing)
						PlayDisparition ();
				}

				// The cloud tile is only updated in the states where it is registered.
				if (m_eState == eNinjaState.eAppearing || m_eState == eNinjaState.eDisappearing || m_eState == eNinjaState.eDragoon)
					m_pCloudTile.Update ();
				
				m_pNinjaTile.Update ();
				switch (m_eState ) {
				case eNinjaState.eWaitingFight:
					// m_iNbHit holds the hit count last seen on this ninja's box, so any rise
					// means a new hit.
					if (m_pAreaEffect.GetNbHit () > m_iNbHit) {
						PlayTransition (eNinjaState.eWaitingFight, eNinjaState.eFightingHard);
						UpdateHits ();
					}
					break;
				case eNinjaState.eFightingHard:
					// Hitting a truck or tank ends the fight with the dragon sequence.
					if (m_pAreaEffect.LastHittedObject () is TruckController || m_pAreaEffect.LastHittedObject () is TankController) {
						PlayDragoon ();
					} else {
						if (m_pAreaEffect.GetNbHit () > m_iNbHit) {
							UpdateHits ();
						} else if (m_pAreaEffect.GetNbHit () == m_iNbHit && m_pNinjaTile.GetCurrentAnimation () == "Ninja1" && m_oFightTimer.GetTimeElapsedInSeconds () > 0.2f) {
							PlayTransition (eNinjaState.eFightingHard, eNinjaState.eWaitingFight);
						}
					}
					break;
				default:
					break;
				}

				List<InnerExplosion>		pFinished;
				pFinished = new List<InnerExplosion> ();
				foreach (InnerExplosion pExp in m_pCurrentExplosions) {
					pExp.pTile.Update();
					bool bFinished = pExp.m_bIsFinished;
					if(bFinished){
						m_pScene.GetRenderer().UnregisterDisplayable(pExp.pTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
						m_pScene.GetTilesBank().ReleaseReservedTile(pExp.pTile);
						pFinished.Add (pExp);
					}
				}
				foreach (InnerExplosion pExp in pFinished) {
					m_pCurrentExplosions.Remove(pExp);
				}
				pFinished.Clear ();
				// Done only when OnFinish has run and no explosion remains, so the ninja outlives
				// its own animation until its explosions end.
				return m_bFinished && m_pCurrentExplosions.Count == 0;
			}
			#endregion
			
			#region Private methods

			private void			UpdateHits()
			{
				m_iNbHit = m_pAreaEffect.GetNbHit();
			}
			/// <summary>
			/// The cloud is shown again and the hit box removed, so no more hits count, and the
			/// looping tornado sound is stopped. After cloud1, cloud2 and dragon1 play together,
			/// and the ninja finishes when dragon1 ends.
			/// </summary>
			private void			PlayDragoon ()
			{
				m_eState = eNinjaState.eDragoon;
				RegisterCloudTile ();
				UnregisterAreaEffect ();
				m_pSoundEngine.StopSound ("NinjaTornado_2");
				AbstractBasicSoundEffect pEffect = m_pSoundEngine.GetEffectByName ("NinjaDragonExplosion", SoundType.SOUND_TYPE_EFFECT, this);
				if (pEffect != null) {
					pEffect.Start ();
					m_vPlayedEffects.Add (pEffect);
					m_pSoundEngine.ReleaseASoundEffect (pEffect, this);
				}
				
				m_pCloudTile.PlayAnimation ("cloud1", delegate(string cloudAnim) {
					m_pCloudTile.PlayAnimation("cloud2", delegate(string dragonAnim) {
						ClearCloudTile ();
					});
					m_pNinjaTile.PlayAnimation ("dragon1", delegate(string dragonAnim) {
						ClearNinjaTile ();
						OnFinish ();
					});
				});
				Random rd = new Random();
				for (int i = 0; i < 3; i++) {
					float rdf;
					Vector3 vRandom = new Vector3();
					// Next(0, 1000) gives 0..999, so each offset lies in -40..39.92; a draw of 750
					// gives 0.75 and an offset of 20.
					rdf = rd.Next (0, 1000)/1000.0f;
					vRandom.X = (rdf * 2.0f - 1.0f) * 40.0f;
					rdf = rd.Next (0, 1000)/1000.0f;
					vRandom.Y = (rdf * 2.0f - 1.0f) * 40.0f;
					SLogger.Log(LogCategory.E_GAMEPLAY, "Vexpl "+vRandom);
					vRandom = vRandom + m_pNinjaTile.Position;
					// Z takes the final Y, as the ninja tile's position does.
					vRandom.Z = vRandom.Y;
					InnerExplosion pObj = new InnerExplosion (new Vector2(vRandom.X, vRandom.Y));
					BaseAnimatedTile pTile = m_pScene.TilesBank.CreateTilesByIdentifier ("EXPLOSION_Fire", true) as BaseAnimatedTile;
					pTile.SetPosition (vRandom);
					
					// When Appears ends, StartLoop begins the loop chain on pObj.pTile, which is
					// stored just below.
					pTile.PlayAnimation("Appears", pObj.StartLoop);
					
					m_pScene.GetRenderer ().RegisterDisplayable (pTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
					pObj.pTile = pTile;
					pObj.pTile.SetScale (0.5f);
					
					m_pCurrentExplosions.Add (pObj);
				}
			}
			/// <summary>
			/// cloud1 plays first, then stand1 on the ninja along with cloud2, and the end of
			/// cloud2 moves to eWaitingFight.
			/// </summary>
			private void			PlayApparition ()
			{
				m_eState = eNinjaState.eAppearing;
				AbstractBasicSoundEffect pEffect = m_pSoundEngine.GetEffectByName ("NinjaCloud_1", SoundType.SOUND_TYPE_EFFECT, this);
				if(pEffect != null){
					pEffect.Start();
					m_vPlayedEffects.Add (pEffect);
					m_pSoundEngine.ReleaseASoundEffect (pEffect, this);
				}



				m_pCloudTile.PlayAnimation ("cloud1", delegate(string cloudAnim) {
						m_pNinjaTile.PlayAnimation("stand1", null);
				
						m_pCloudTile.PlayAnimation ("cloud2", delegate(string standAnim) {
							PlayWaitingFight ();
						});
				});
			}
			/// <summary>
			/// The cloud cleared in PlayWaitingFight is registered again and the hit box removed.
			/// When cloud1 ends, the ninja is hidden and the tornado loop stopped. OnFinish runs
			/// after cloud2.
			/// </summary>
			private void			PlayDisparition ()
			{
				m_eState = eNinjaState.eDisappearing;
				RegisterCloudTile ();
				UnregisterAreaEffect ();
				AbstractBasicSoundEffect pEffect = m_pSoundEngine.GetEffectByName ("NinjaTornado_3", SoundType.SOUND_TYPE_EFFECT, this);
				if(pEffect != null){
					pEffect.Start();
					m_vPlayedEffects.Add (pEffect);
					m_pSoundEngine.ReleaseASoundEffect (pEffect, this);
				}
				m_pNinjaTile.PlayAnimation ("stand1", null);
				m_pCloudTile.PlayAnimation ("cloud1", delegate(string cloudAnim) {
					ClearNinjaTile ();
					m_pSoundEngine.StopSound("NinjaTornado_2");
					AbstractBasicSoundEffect pEffect2 = m_pSoundEngine.GetEffectByName ("NinjaCloud_2", SoundType.SOUND_TYPE_EFFECT, this);
					if(pEffect2 != null){
						pEffect2.Start();
						m_vPlayedEffects.Add (pEffect2);
						m_pSoundEngine.ReleaseASoundEffect (pEffect2, this);
					}
					m_pCloudTile.PlayAnimation ("cloud2", delegate(string standAnim) {
						OnFinish ();
					});
				});
			}
			/// <summary>
			/// RegisterAreaEffect does nothing if a box exists, so coming back from a fight keeps
			/// the same box and hit count.
			/// </summary>
			private void			PlayWaitingFight ()
			{
				m_eState = eNinjaState.eWaitingFight;
				ClearCloudTile ();
				RegisterAreaEffect();
			}
			private void			PlayFight ()
			{
				m_eState = eNinjaState.eFightingHard;
				// Looping sound, stopped by name in PlayDragoon and PlayDisparition.
				AbstractBasicSoundEffect pEffect = m_pSoundEngine.GetEffectByName ("NinjaTornado_2", SoundType.SOUND_TYPE_EFFECT, this);
				if(pEffect != null){
					pEffect.SetLooping(true);
					pEffect.Start();
					m_vPlayedEffects.Add (pEffect);
					m_pSoundEngine.ReleaseASoundEffect (pEffect, this);
				}
				// Restarted on each fight; Update uses it for the 0.2 s minimum before going back
				// to waiting.
				m_oFightTimer = new TimeManager ();
				m_pNinjaTile.PlayAnimation ("Ninja1", null);
			}
			/// <summary>
			/// Both handled directions play stand2 first, then enter eFightingHard or eWaitingFight
			/// from its completion callback.
			/// </summary>
			private void			PlayTransition (eNinjaState stateFrom, eNinjaState stateTo)
			{
				m_eState = eNinjaState.eTransition;
				if (stateFrom == eNinjaState.eWaitingFight && stateTo == eNinjaState.eFightingHard) {
					m_pNinjaTile.PlayAnimation ("stand2", delegate(string standAnim) {
						PlayFight ();
					});
				} else if (stateFrom == eNinjaState.eFightingHard && stateTo == eNinjaState.eWaitingFight) {
					m_pNinjaTile.PlayAnimation ("stand2", delegate(string standAnim) {
						m_pNinjaTile.PlayAnimation("stand1", null);
						PlayWaitingFight ();
					});
				}
			}

			private void			ClearNinjaTile ()
			{
				m_pScene.GetRenderer ().UnregisterDisplayable (m_pNinjaTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
			}
			private void			ClearCloudTile ()
			{
				m_pScene.GetRenderer ().UnregisterDisplayable (m_pCloudTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
			}
			private void			RegisterCloudTile ()
			{
				m_pScene.GetRenderer ().RegisterDisplayable (m_pCloudTile, eRenderingPoolOperationType.ePoolOperationsOpaque);
			}
			/// <summary>
			/// Marks the ninja as done; Update still waits for running explosions before reporting
			/// it finished.
			/// </summary>
			private void			OnFinish ()
			{

				UnregisterAreaEffect ();

				m_bFinished = true;
			}
			/// <summary>
			/// Removes this ninja's box from the shared effect and nulls it; calling it twice is
			/// harmless.
			/// </summary>
			private void			UnregisterAreaEffect ()
			{
				if (m_pAreaEffect != null) {
					m_pPowerAreaEffect.RemoveAreaEffect (m_pAreaEffect);
					m_pAreaEffect = null;
				}
			}
			/// <summary>
			/// The box is centred on the ninja tile's position at the moment of registration.
			/// </summary>
			private void			RegisterAreaEffect ()
			{
				if (m_pAreaEffect == null) {
					m_pAreaEffect = new BoxAreaEffect ();
					m_pAreaEffect.SetBoxSize (m_vBoxSize);
					m_pAreaEffect.SetCenterPosition (new Vector2 (m_pNinjaTile.Position.X, m_pNinjaTile.Position.Y));
					m_pPowerAreaEffect.AddAreaEffect (m_pAreaEffect);
				}
			}

			#endregion

			#region Incapsulated class

			/// <summary>
			/// Plays Appears, then Loop repeatedly, then Disappears, and is marked finished at the
			/// end. The count is raised after each Loop and Disappears starts once it exceeds 5, so
			/// Loop plays six times.
			/// </summary>
			public class InnerExplosion
			{
				public BaseAnimatedTile				pTile;
				public bool							m_bIsFinished;
				public int							m_iMaxLoop;
				public int							m_iLoopCount;

				public InnerExplosion (Vector2 pPosition)
				{
					m_bIsFinished = false;
					m_iLoopCount = 0;
					m_iMaxLoop = 5;
				}

				public void				StartLoop (string sUnused)
				{
					pTile.PlayAnimation ("Loop", LoopFinished);
				}
				public void				LoopFinished (string sUnused)
				{
					m_iLoopCount++;
					if (m_iLoopCount > m_iMaxLoop) {
						pTile.PlayAnimation("Disappears", SetFinished);
					} else
						pTile.PlayAnimation ("Loop", LoopFinished);
				}

				public void				SetFinished (string sUnused)
				{
					m_bIsFinished = true;
				}
			}

			#endregion

			#region Attributes

			private eNinjaState				m_eState;
			
			private BaseAnimatedTile		m_pNinjaTile;
			private BaseAnimatedTile		m_pCloudTile;
			private MultipleAreaEffect		m_pPowerAreaEffect;
			/// <summary>
			/// Null outside eWaitingFight and eFightingHard.
			/// </summary>
			private BoxAreaEffect			m_pAreaEffect;
			private Scene					m_pScene;
			private bool					m_bFinished;
			
			private float					m_fDuration;
			private TimeManager				m_oInnerTimer;
			private Vector2					m_vBoxSize;
			
			/// <summary>
			/// Compared with the box's hit count to detect new hits.
			/// </summary>
			private int						m_iNbHit;
			private TimeManager				m_oFightTimer;

			private List<InnerExplosion>	m_pCurrentExplosions;
			/// <summary>
			/// Every sound started here, stopped or resumed together by Stop, Resume and Dispose.
			/// </summary>
			private List<AbstractBasicSoundEffect> m_vPlayedEffects;

			private SoundEngine				m_pSoundEngine;

			#endregion

		}

		#endregion Ninja
	}
}
