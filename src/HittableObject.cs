/*
 * A base for objects that take damage. It holds hit points, a position and size mirrored onto an
 * animated tile, a Z rotation and an oriented collision box built from that tile. HitActor runs
 * incoming damage through the power's randomization and its armour factor for this object's
 * hittable type, floors hit points at zero and then calls the OnActorHit hook that subclasses
 * override. The tile must be assigned before CreateCollisionBox, SetPosition or SetRotation is
 * used, and the box should exist before positioning so it can be refreshed.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	public class HittableObject
	{
		//==================================================
		// Member(s):
		//==================================================
		protected BaseAnimatedTile m_pActorTile;

		/// <summary>
		/// Set through SetHittabletype; it selects the armour resistance in HitActor, and
		/// CharacterController checks it for tank and truck sounds.
		/// </summary>
		protected EHittable	m_eHittableType;
		protected float		m_fMaxHitPoint;
		protected float		m_fCurrentHitPoint;
		protected Vector2	m_vSize;
		protected Vector2	m_vPosition;
		protected float		m_fZAngle;
		protected OBB2DCollisionElement m_pCollisionBox;
		
		//==================================================
		// Method(s):
		//==================================================
		public			HittableObject ( ) 
		{
		}

		public void		CreateCollisionBox ( )
		{
			m_pCollisionBox = m_pActorTile.CreateCollisionBoxFromTile( );
		}

		public  virtual void DisplayDebug ( )
		{
			Vector4 vRed = new Vector4( 1f , 0f , 0f , 1f );

			this.GetCollisionBox().DebugDisplay( vRed );
		}

		
		//---   simple Getter   ---//
		public float					GetHitPoint				( )  { return m_fCurrentHitPoint; }		
		public float					GetMaxHitPoint			( )	 { return m_fMaxHitPoint; }
		public OBB2DCollisionElement	GetCollisionBox			( )  { return m_pCollisionBox; }
		
		
		//---   callback    ---//
		public			virtual void	OnActorHit				( float fDamage )	{ }
		
		
		
		//---   simple Setter   ---//
		public			void	SetSize					( Vector2 vSize )			{ m_vSize = vSize; }
		
		
		public			Vector2	GetSize					( )							{ return m_vSize; }
		
		public	virtual void	SetHitPoint				( float fHitPoint )			{ m_fCurrentHitPoint = fHitPoint; }
		/// <summary>
		/// Sets both values, so this also heals the object to full.
		/// </summary>
		public			void	SetMaxHitPoint			( float fMaxHitPoint )		{  m_fCurrentHitPoint = m_fMaxHitPoint = fMaxHitPoint ; }
		
		
		
		//---   is Dead ?   ---//
		public bool		IsDead					( )							{ return m_fCurrentHitPoint <= 0; }
		
		
		
		//---   getter   ---//
		public 	EHittable 		GetHittableType			( )							{ return m_eHittableType; }
		
		
		
		
		//---   Hit actor ---//
		public float HitActor ( float fDamageRef , AbstractPower pAbstractPower )
		{
			//---   inform power of dmg   ---//
			fDamageRef = pAbstractPower.RandomizeAttenuatedDamage(fDamageRef);
			
			
			//---   apply damage   ---//
			float fDamage = fDamageRef * pAbstractPower.GetArmourResistance( this.GetHittableType( ) );
			// Floored at zero, so 10 hit points taking 25 damage leaves 0, not -15; IsDead then
			// holds.
			m_fCurrentHitPoint = Math.Max ( 0f , m_fCurrentHitPoint - fDamage);
			
			
			//---   alert    ---//
			this.OnActorHit(fDamage);
			
			// Returns the damage after armour, even when it exceeds the hit points that were left.
			return fDamage;
		}
		
		
		
		//---   Position   ---//
		
		public		Vector2		GetPosition			( )										{ return m_vPosition; }
		
		public		Vector3		GetPosition3		( )										{ return m_pActorTile.GetPosition( ); }
		
		/// <summary>
		/// For a 30×60 object at (100,200), this gives (115,230).
		/// </summary>
		public		Vector2		GetCenterPosition	( )										{ return m_vPosition + m_vSize/2f; }
		
		public		virtual void	SetPosition			( Vector2 vPosition )					
		{ 
			m_vPosition = vPosition;
			// Y is copied into Z, so the tile's depth tracks its vertical position; the collision
			// box is then moved to match the tile.
			m_pActorTile.SetPosition( new Vector3 ( vPosition.X , vPosition.Y , vPosition.Y ) );
			m_pActorTile.UpdateCollisionBoxFromTile( m_pCollisionBox );
		}
		
		public		virtual void	SetPosition			( Vector3 vPosition )					
		{ 
			// This overload keeps the given Z instead of deriving it from Y.
			m_vPosition = new Vector2 ( vPosition.X , vPosition.Y );
			m_pActorTile.SetPosition( new Vector3 ( vPosition.X , vPosition.Y, vPosition.Z ) );
			m_pActorTile.UpdateCollisionBoxFromTile( m_pCollisionBox );
		}
		
		
		
		
		//---   Rotation   ---//
		
		
		public		float		GetRotation			( )						{ return m_fZAngle; }
		
		/// <summary>
		/// Only the tile and the stored angle change; the collision box is not refreshed here.
		/// </summary>
		public		void		SetRotation			( float fZAngle )			
		{ 
			m_pActorTile.SetZAxisRotation( fZAngle );
			m_fZAngle = fZAngle;
			
		}
		
		public void	SetHittabletype		( EHittable eType )						{ m_eHittableType = eType; }
	}
}
