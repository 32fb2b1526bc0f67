/*
 * A game unit built on HittableObject. The constructor reserves an animated tile from the tile
 * bank, registers speed, damage and frequency stats in a CharacManager, sets hit points and builds
 * the collision box. Init places the unit, varies its speed at random and installs the starting
 * behavior. Each frame Update first swaps in any behavior queued by SetNextBehavior, then advances
 * the tile and lets the current behavior report whether the unit lives on, and last starts or
 * stops a looping engine sound for tanks and trucks. Animation names are built from a prefix plus
 * damage state, position and facing, and the end of an animation is reported back to the current
 * behavior.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	public class CharacterController : HittableObject, IDisposable
	{
		//==================================================
		// Nested type(s):
		//==================================================
		[Flags]
		public enum	CharacterState
		{
			/// <summary>
			/// WALKING is 0, the default value, so a controller reads as walking even before Init
			/// sets the state.
			/// </summary>
			E_CHARACTER_STATE_WALKING = 0,
			E_CHARACTER_STATE_SHOOTING ,
			E_CHARACTER_STATE_HIT,
			E_CHARACTER_STATE_DYING,
		};
				
		
		//==================================================
		// Member(s):
		//==================================================
		protected AbstractBehavior	m_pBehavior;
		/// <summary>
		/// Queued by SetNextBehavior and swapped in at the start of Update, so a behavior that
		/// queues its successor during its own update is not disposed while it is still running.
		/// </summary>
		protected AbstractBehavior	m_pNextBehavior;
		
		protected WWIIMap			m_pWWIIMap;
		
		
		protected CharacterState	m_eState;
		protected Direction			m_eDirection;
		protected string			m_sUnitName;
		
		protected CharacManager		m_pCharacManager;
		protected Charac			m_pDamage;
		protected Charac			m_pFrequency;
		protected Charac			m_pSpeed;
		
		protected WayController		m_pWayController;
		/// <summary>
		/// Index into the WayController's waypoints that the unit heads for; the one-argument
		/// SetWayController starts it at 1.
		/// </summary>
		protected int				m_iAimedWayPointIndex;
		
		
		/// <summary>
		/// Set by SetAngle from the class properties; used in animation names only when the
		/// POSITION flag is passed.
		/// </summary>
		protected int				m_iPositionIndex;
		/// <summary>
		/// Recomputed on every hit in OnActorHit from the ratio of current to maximum hit points.
		/// </summary>
		protected int				m_iDamageStateIndex;
		
		protected float				m_fAngleRad;
		/// <summary>
		/// Facing, set in SetAngle from the sign of the angle; PlayAnimation maps it to direction 1
		/// (right) or 2 (left).
		/// </summary>
		protected bool				m_bRight;
		
		protected BaseGraphicsDevice	m_pGraph;
		
		/// <summary>
		/// Remembered so that Update can freeze a newly swapped-in behavior as well.
		/// </summary>
		protected bool 				m_bIsFrozen;
		/// <summary>
		/// While set, Update skips both the tile update and the behavior update.
		/// </summary>
		protected bool				m_bIsStopped;
		
		/// <summary>
		/// Looping engine sound, used only by tank and truck types and created lazily while they
		/// are walking.
		/// </summary>
		protected AbstractBasicSoundEffect	m_pSoundMove;
		
		protected TilesBank			m_pTilesBank;
		
		protected UnitClassProperties	m_pUnitClassProperties;

		/// <summary>
		/// PlayTileAnimation checks END_CALLBACK, then TIMED, then LOOP, and only the first match
		/// applies; in PlayAnimation, POSITION also turns on DIRECTION.
		/// </summary>
		[Flags]
		public enum ECharacterAnimationFlags
		{
			E_CHARACTER_ANIMATION_NONE		= 0,
			E_CHARACTER_ANIMATION_DAMAGE	= 0x01,
			E_CHARACTER_ANIMATION_POSITION 	= 0x02,
			E_CHARACTER_ANIMATION_DIRECTION	= 0x04,
			E_CHARACTER_ANIMATION_END_CALLBACK	= 0x08,
			E_CHARACTER_ANIMATION_LOOP	= 0x10,
			E_CHARACTER_ANIMATION_TIMED	= 0x20,
		};
		
		
		/// <summary>
		/// Static, so one value is shared by every controller; IsDisplayingInfo returns it.
		/// </summary>
		static private bool			s_bDisplayCharacterInfos = false;

		protected string			m_sTileId;
		//==================================================
		// Method(s):
		//==================================================
		public 				CharacterController ( 	WWIIMap 		pWWIIMap 	, 
													TilesBank		pTilesBank 	, 
													UnitTypeConfig 	pUnitType	)
		{	
			m_pWWIIMap = pWWIIMap;
			
			m_pGraph = AppMain.application.Graphic;
			
			//---   tile bank acquire tile   ---//
			m_pTilesBank = pTilesBank;
			
			
			m_bRight = true;				//by default character facing right .
			
			// Kept for the lookups that map angle to position index and hit ratio to damage state,
			// and for building animation names.
			m_pUnitClassProperties = pUnitType.m_pClassProperties;
						
			//---   tile acquisition   ---//
			m_pActorTile = m_pTilesBank.AcquireReservedTile( pUnitType.m_sTileID ) as DynamicAnimatedTile;
			m_sTileId = pUnitType.m_sTileID;
			// The size is the same for every unit type; GetCenterPosition adds half of it to the
			// position.
			SetSize ( new Vector2 ( 30f , 60f ) );
			SetRotation( 0 );
			
			
			//---   Init stats   ---//
			m_pCharacManager = new CharacManager();
			// Must follow the creation of the CharacManager, since the stats are added to it; it
			// also sets both the current and the maximum hit points.
			SetCharacterStats( pUnitType );
			
			// Comes last because the box is built from the tile acquired above, and SetPosition in
			// Init refreshes this box.
			CreateCollisionBox( );
		
		
		}
		
		
		/// <summary>
		/// Returns the reserved tile to the bank, disposes the stats and both behaviors, and stops
		/// any engine sound.
		/// </summary>
		public virtual void Dispose ( )
		{
			if ( m_pActorTile != null )
			{
				m_pTilesBank.ReleaseReservedTile( m_pActorTile );
			}
			
			m_pCharacManager.Dispose();
			
			if (m_pBehavior != null) m_pBehavior.Dispose();
			if (m_pNextBehavior != null) m_pNextBehavior.Dispose();
			if (m_pSoundMove != null) m_pSoundMove.Stop(true);
		}
		
		/// <summary>
		/// Must be called after construction, because SetPosition relies on the tile and the
		/// collision box.
		/// </summary>
		public void		Init ( Vector2 vSpawnPosition )
		{
			SetPosition(vSpawnPosition);

			m_eState = CharacterState.E_CHARACTER_STATE_WALKING;
			
			// Jitters speed by about ±15%: Next()%30 gives 0..29, minus 15 gives -15..14, times
			// 0.01 gives -0.15..0.14. For example, base 100 with a draw of 20 gives 100*(1+0.05) =
			// 105.
			int fPercRandom = 15;
			float fBaseSpeed = m_pSpeed.GetBaseValue();
			// Only positive speeds are jittered; a unit with speed 0 keeps it, and its walk
			// framerates are not recomputed.
			if(fBaseSpeed > 0)
			{
				Random random = new Random();
				float fRandomInt = random.Next()%(2*fPercRandom);
				
				fRandomInt = (fRandomInt - fPercRandom)*0.01f;
				fBaseSpeed = fBaseSpeed*(1+fRandomInt);
				m_pSpeed.SetBaseValue(fBaseSpeed);
				// Walk framerates follow the jittered speed, so the animation matches the
				// movement.
				ComputeFramerateFromSpeed(m_pSpeed.GetValue());
			}
			CreateStartBehaviour ( );
		}
		
		
		
		
		
		/// <summary>
		/// The default start is walking; subclasses override this to start with another behavior.
		/// </summary>
		public 	 virtual void	CreateStartBehaviour ( )
		{
			m_pBehavior = new WalkingBehavior( this , 1 );
		}
		
		
		/// <summary>
		/// Returns the behavior's alive result. While stopped, nothing advances and the result is
		/// false.
		/// </summary>
		public	virtual bool	Update ( float fDt )
		{
			if(m_pNextBehavior != null)
			{
				m_pBehavior.Dispose();
				m_pBehavior = m_pNextBehavior;
				m_pNextBehavior = null;
				// A freeze ordered earlier carries over to the behavior that replaces the frozen
				// one.
				if(m_bIsFrozen) m_pBehavior.Freeze();
			}
			
			bool bIsAlive = false;
			
			
			if( !m_bIsStopped )
			{
				if(m_pActorTile != null)
				{
					m_pActorTile.Update();
				}
				
				//---   Update behavior   ---//
				bIsAlive = m_pBehavior.UpdateCharacter( fDt );
			}
			
			
			
			if(GetHittableType() == EHittable.E_HITTABLE_CHAR_TANK ||
				GetHittableType() == EHittable.E_HITTABLE_CHAR_TRUCK)
			{
				if(GetState() == CharacterState.E_CHARACTER_STATE_WALKING)
				{
					// One sound per stretch of walking; leaving the walking state stops it and
					// clears the field, so walking again creates a new one.
					if(m_pSoundMove == null)
					{
						if(GetHittableType() == EHittable.E_HITTABLE_CHAR_TANK)
							m_pSoundMove = AppMain.application.GetSoundEngine().GetEffectByName("Tank_drive", SoundType.SOUND_TYPE_BACKGROUND, this);
						else
							m_pSoundMove = AppMain.application.GetSoundEngine().GetEffectByName("DriveTruck", SoundType.SOUND_TYPE_BACKGROUND, this);
							
						if(m_pSoundMove != null)
						{
							m_pSoundMove.SetLooping(true);
							m_pSoundMove.Start();
							AppMain.application.GetSoundEngine().ReleaseASoundEffect(m_pSoundMove, this);
						}
					}
				}
				else
				{
					if(m_pSoundMove != null)
					{
						m_pSoundMove.Stop(true);
						m_pSoundMove = null;
					}
				}
			}
			
			return bIsAlive;
		}
		
		public	virtual void	Display	( )
		{
			if(m_pActorTile != null)
			{
				m_pActorTile.Display( );
			}
				
		}
		
		
		/// <summary>
		/// Not marked override, so it hides HittableObject.DisplayDebug; a call through a
		/// HittableObject reference still draws the collision box.
		/// </summary>
		public void	DisplayDebug ( )
		{
		}


		//==================================================
		// Method(s):	--->   Behavior   ---//
		//==================================================
		public void			SetNextBehavior ( BehaviorFactory pBehaviorFactory )
		{
			// The first behavior is installed at once; later ones wait as pending, and a pending
			// one not yet swapped in is disposed and replaced.
			if(m_pBehavior == null)
			{
				//---   This is the first one   ---//
				m_pBehavior = pBehaviorFactory.CreateBehavior( this );
			}
			else
			{
				//---   We already have behavior   ---//
				
				//---   we shouldn't have a pending behavior waiting ...   ---//
				if(m_pNextBehavior != null)
				{
					m_pNextBehavior.Dispose();
				}
				
				//---   set new to pending   ---//
				m_pNextBehavior = pBehaviorFactory.CreateBehavior( this );
			}
		}
		
		public 		 AbstractBehavior	GetBehavior			( )
		{
			return m_pBehavior;
		}
		
		public 		 AbstractBehavior	GetNextBehavior			( )
		{
			return m_pNextBehavior;
		}
		

		
		//==================================================
		// Method(s):	--->   animation   <---
		//==================================================

		public void CharacterAnimationEnded(string sAnimationName)
		{
			// Target of the delegate built in PlayAnimation; it is forwarded to whichever behavior
			// is current when the tile fires it.
			m_pBehavior.CharacterAnimationHasEnded( sAnimationName );
		}
		
		/// <summary>
		/// Static so it works on any animated tile. END_CALLBACK plays once and fires at the end;
		/// TIMED loops and fires after fDuration; LOOP loops and never fires.
		/// </summary>
		public static void PlayTileAnimation ( BaseAnimatedTile pAnimatedTile ,  string sAnimationName , ECharacterAnimationFlags eFlags , BaseAnimatedTile.AnimationEndedCallback oEndCallback , float fDuration = 0f )
		{			
			pAnimatedTile.PlayAnimation( sAnimationName , oEndCallback );
			
			if ( (eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK) == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_END_CALLBACK )
			{
				pAnimatedTile.SetCurrentAnimationLooping( false );
				pAnimatedTile.SetCurrentAnimationTrigger( AnimationsCallbackTrigger.eCallbackTriggerAtAnimationsEnds );
			}
			else if ( (eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_TIMED) == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_TIMED )
			{
				pAnimatedTile.SetCurrentAnimationLooping( true );
				pAnimatedTile.SetCurrentAnimationDuration( fDuration );
				pAnimatedTile.SetCurrentAnimationTrigger( AnimationsCallbackTrigger.eCallbackTriggerAfterDuration );
			}
			else if ( (eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_LOOP) == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_LOOP )
			{
				pAnimatedTile.SetCurrentAnimationLooping( true );
				pAnimatedTile.SetCurrentAnimationTrigger( AnimationsCallbackTrigger.eCallbackTriggerNever );
			}
			else
			{
				// With none of those flags, the callback fires at the end, but the looping setting
				// is left as the tile had it.
				pAnimatedTile.SetCurrentAnimationTrigger( AnimationsCallbackTrigger.eCallbackTriggerAtAnimationsEnds );
			}
		}
		
		
		/// <summary>
		/// Passes -1 for an omitted position or damage state and 0 for no direction. For example,
		/// "Walk" with DAMAGE|POSITION, damage index 1, position index 2, facing right gives
		/// GetAnimationName state 1, position 2, direction 1.
		/// </summary>
		public virtual void 	PlayAnimation		( string sAnimationPrefix , ECharacterAnimationFlags eFlags , float fDuration = 0f )
		{
			int iPositionIndex;
			string sCharacAnimName = "";
			
			if( (eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION)  == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_POSITION )
			{
				iPositionIndex 		= m_iPositionIndex;
				eFlags				|= ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION;
			}
			else
			{
				iPositionIndex 		= -1;
			}
			
			
			int iState;
			if( (eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE) == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DAMAGE )
			{
				iState = m_iDamageStateIndex;
			}
			else
			{
				iState = -1;
			}
			
			int iDirection;
			if( (eFlags & ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION) == ECharacterAnimationFlags.E_CHARACTER_ANIMATION_DIRECTION )
			{
				iDirection = m_bRight ? 1 : 2;
			}
			else
			{
				iDirection = 0;
			}
			
			m_pUnitClassProperties.GetAnimationName( ref sCharacAnimName , sAnimationPrefix , iState , iPositionIndex , iDirection );
			
			BaseAnimatedTile.AnimationEndedCallback oEndCallback = new BaseAnimatedTile.AnimationEndedCallback( CharacterAnimationEnded );
			
			PlayTileAnimation( m_pActorTile , sCharacAnimName , eFlags , oEndCallback , fDuration );
		}
		
		/// <summary>
		/// Stops only the tile's animation; the behavior and the sound are untouched.
		/// </summary>
		public void FreezeAnimation( )
		{
			m_pActorTile.Stop();
		}
		
		public void UnFreezeAnimation( )
		{
			m_pActorTile.Start();
		}


		
		//==================================================
		// Method(s):		--->   Getter and Setter   <---	
		//==================================================

		
		public 		string	 		GetCurrentAnimationName	( )
		{
			return m_pActorTile.GetCurrentAnimation( );
		}
		
		
		
		//---   Direction Right/Left   ---//
		public 		Direction		GetDirection	( )
		{
			if (m_bRight)
			{
				return Direction.eRight;
			}
			else
			{
				return Direction.eLeft;
			}
		}
		
		
		public  	CharacterState	GetState	( )
		{
			return m_eState;
		}
		
		public		void		SetState	( CharacterState eState ) 
		{
			m_eState = eState;
		}


		//---   Speed   ---//
		
		
		public		float		GetSpeed			( )
		{
			return m_pSpeed.GetValue();
		}
		
		/// <summary>
		/// The ratio scales the speed stat, and the walk framerates are recomputed from the
		/// resulting value.
		/// </summary>
		public		void		SetSpeedPerc ( float fSpeedRatio )		
		{ 
			m_pSpeed.SetRatio(fSpeedRatio);
			ComputeFramerateFromSpeed(m_pSpeed.GetValue());
		}
		
		/// <summary>
		/// Only these 12 walk animations (2 damage states × 3 positions × 2 directions) are
		/// retimed; other animations keep their framerate, and the names must match the tile's
		/// animation names.
		/// </summary>
		public		void		ComputeFramerateFromSpeed ( float fSpeed )
		{
			const int uiAnimCount = 12;
			
			string [] sEffectiveAnimNames = new string [uiAnimCount]
			{
				"Walk_DamageState1_Position1_Right" ,
				"Walk_DamageState1_Position2_Right" ,
				"Walk_DamageState1_Position3_Right" ,
				
				"Walk_DamageState2_Position1_Right" ,
				"Walk_DamageState2_Position2_Right" ,
				"Walk_DamageState2_Position3_Right" ,
				
				"Walk_DamageState1_Position1_Left" ,
				"Walk_DamageState1_Position2_Left" ,
				"Walk_DamageState1_Position3_Left" ,
				
				"Walk_DamageState2_Position1_Left" ,
				"Walk_DamageState2_Position2_Left" ,
				"Walk_DamageState2_Position3_Left" ,
			}; 
			
			for(int i = 0; i < uiAnimCount; i++)
			{
				m_pActorTile.ComputeAnimationFramerateForVelocity( sEffectiveAnimNames [i] , fSpeed );
			}
		}
		
		

		/// <summary>
		/// Faces right only when the angle is strictly greater than 0, so 0 and negative angles
		/// face left.
		/// </summary>
		public 		void		SetAngle ( float fAngleRad )
		{ 
			m_fAngleRad = fAngleRad; 
			
			m_iPositionIndex = m_pUnitClassProperties.GetPositionIndex(m_fAngleRad);
			
			//---   direction   ---//
			m_bRight = m_fAngleRad > 0;
			
		}


		//---   Way controller   ---//
		public		void		SetWayController		( WayController pWayController ) 
		{
			m_pWayController = pWayController;
			m_iAimedWayPointIndex = 1;
		}
		
		public 		void		SetWayController		( WayController pWayController , int	iIndex) 
		{
			m_pWayController = pWayController;
			m_iAimedWayPointIndex = iIndex;
		}
		
		public		void		SetAimedWayPointIndex	( int iIndex)
		{
			m_iAimedWayPointIndex = iIndex;
		}
		
		
		
		
		//---   ShootDamaeg   --//
		public 		int			GetShootDamageBase	( )											{ return (int)m_pDamage.GetBaseValue() ; }
		/// <summary>
		/// The cast truncates, so a damage value of 7.9 yields 7.
		/// </summary>
		public 		int			GetCurrentShootDamage	( )										{ return (int)m_pDamage.GetValue() ; }
		
		public		float		GetShootFrequencyBase	( )											{ return m_pFrequency.GetBaseValue() ; }
		public		float		GetCurrentShootFrequency	( )										{ return m_pFrequency.GetValue() ; }
		public		void		SetShootFrequencyPerc		( float fFrequencyModifier )			{ m_pFrequency.SetRatio(fFrequencyModifier); }
		public		void		SetShootDamagePerc			( float fDamageModifier )				{ m_pDamage.SetRatio(fDamageModifier); }
		

		//---   Charac Setter   ---//
		public 		void		SetCharacterStats			( UnitTypeConfig pUnitType )
		{
			// Three stats are registered by name; SetMaxHitPoint also refills the current hit
			// points.
			m_pSpeed 		=	m_pCharacManager.AddCharac( "Speed" , 
															pUnitType.m_fSpeed );
		
			SetMaxHitPoint	 (	pUnitType.m_iHitPoint  );
		
		
			m_pDamage 		= 	m_pCharacManager.AddCharac( "Damage" , 
																pUnitType.m_iShootDamage );
		
			m_pFrequency 	= 	m_pCharacManager.AddCharac( "Frequency" , 
															pUnitType.m_fLastSpotShootFrequency	);
			
			//---   name   ---//
			m_sUnitName = pUnitType.m_sName;
		}
		
		
		
		
		
		//---   Name   ---//
		public 		string		GetUnitName			( )														{ return m_sUnitName; }
		
		public 		string		GetTileId ( )																{ return m_sTileId; }
		
		//---   way controller   ---//
		public		WayController		GetWayController		( )												{ return m_pWayController; }
		public		int					GetAimedWayPointIndex	( )												{ return m_iAimedWayPointIndex; }
		/// <summary>
		/// With 5 waypoints, index 4 gives 4+1 &gt;= 5, which is true. The way controller must be
		/// set before this is called.
		/// </summary>
		public		bool				IsAimingLastWayPoint	( )												{ return m_iAimedWayPointIndex + 1 >= m_pWayController.GetNumberOfWayPoints(); }

		
		
		public		bool				IsDisplayingInfo	( )												{ return s_bDisplayCharacterInfos; }
		
		public 		WWIIMap				GetWWIIMap					( )												{ return m_pWWIIMap; }
		
		
		
		//---   Play / Pause Character   ---//
		public		void		Stop				( )
		{
			// Stops the tile, pauses the behavior and pauses the sound; the sound logic in Update
			// still runs while stopped.
			m_bIsStopped = true;
			
			
			//---   Stop animations   ---//
			m_pActorTile.Stop();
			
			
			
			//---   Stop behavior ---//
			m_pBehavior.Pause();
			
			//---   pause walking sound	---//
			if(m_pSoundMove != null)
				m_pSoundMove.Pause();
			
		}
		
		
		
		public		void		Restart				( )
		{
			m_bIsStopped = false;
			
			//---   Start animations   ---//
			m_pActorTile.Start();
			
			//---   Restart behavior ---//
			m_pBehavior.Restart();
			
			//---   resume walking sound	---//
			if(m_pSoundMove != null)
				m_pSoundMove.Resume();
		}
		
		
		
		//---   freeze order   ---//
		public		void		Freeze				( )
		{
			// The flag is set in every state so that later behaviors get frozen too, but only a
			// walking unit freezes its current behavior; shooting has no case.
			m_bIsFrozen = true;
			switch( m_eState )
			{
				case CharacterState.E_CHARACTER_STATE_WALKING:
					m_pBehavior.Freeze();
				break;
				
				case CharacterState.E_CHARACTER_STATE_HIT:
					//---   nothing to do   ---//
				break;
				
				case CharacterState.E_CHARACTER_STATE_DYING:
					//---   nothing to do   ---//
				break;	
			}
		}
		
		
		public		void		UnFreeze				( )
		{
			// Unlike Freeze, this unfreezes the behavior whatever the state is.
			m_bIsFrozen = false;
			
			m_pBehavior.UnFreeze();
		}


		
		//---   callback   ---//
		
		public override void		OnActorHit			( float fNotUsed )
		{
			// Both values are floats, so the division is not integer division: 25/100 gives 0.25,
			// which the class properties map to a damage state. The damage argument is ignored.
			float fRatio = GetHitPoint() / GetMaxHitPoint();
			
			m_iDamageStateIndex =  m_pUnitClassProperties.GetDamageStateIndex( fRatio );	
		}

		public virtual int			Compare ( CharacterController pCharacter )
		{
			// Positive when the other unit has the larger Y. Scaling by 1000 before truncating
			// keeps differences down to 0.001: 12.5 against 10.25 gives 2250.
			return (int)((pCharacter.GetPosition().Y - this.GetPosition().Y)*1000);
		}
		
		
		public void PrintInfo ( )
		{
			
		}
		
		
	}
}
