/*
 * An atlas-cut sprite keeps its shared transform and look here: position (its Z is the sort
 * depth), size, scale, rotation and pivot, bottom-left offset, colour and atlas. Building the
 * geometry is left to subclasses through Invalidate, Clone and Dispose. The transform setters
 * store the value and then call Invalidate. The offset, colour and atlas setters do not, so
 * changing those triggers no rebuild. The tile can also produce an oriented collision box from its
 * frame.
 */
using System;
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	// A sprite cut from an Atlas. Changing its transform (position, size, scale, rotation, pivot)
	// calls Invalidate so that the subclass rebuilds its geometry or matrix.
	public abstract class BaseTile : Renderable, IDisposable
	{
		protected Vector3	m_vPosition			= Vector3.Zero;
		protected Vector2	m_vSize				= Vector2.Zero;
		protected float		m_fScale			= 1.0f;
		protected float		m_fZAngle			= 0.0f;
		protected Vector2	m_vZRotationCenter	= Vector2.Zero;
		protected Vector2	m_vBottomLeftOffset	= Vector2.Zero;
		protected Vector4	m_vColor			= Vector4.One;
		protected Atlas		m_pAtlas			= null;

		public string Name { get; set; }

		public BaseTile(Vector2 vSize)
		{
			m_vSize = vSize;
		}

		/// <summary>
		/// Copies every value field and shares the same Atlas object; no geometry is built here,
		/// that is left to the subclass.
		/// </summary>
		public BaseTile(BaseTile pCopy)
		{
			Name				= pCopy.Name;
			m_vPosition			= pCopy.m_vPosition;
			m_vSize				= pCopy.m_vSize;
			m_fScale			= pCopy.m_fScale;
			m_fZAngle			= pCopy.m_fZAngle;
			m_vZRotationCenter	= pCopy.m_vZRotationCenter;
			m_vBottomLeftOffset	= pCopy.m_vBottomLeftOffset;
			m_vColor			= pCopy.m_vColor;
			m_pAtlas			= pCopy.m_pAtlas;
		}

		public abstract BaseTile Clone();
		public abstract BaseTile DynamicClone();
		public abstract void Invalidate();
		public abstract void Dispose();

		public virtual void Update()
		{
		}

		// Tiles are sorted by depth: callers put the screen Y in Z
		public override float GetSortValue()
		{
			return m_vPosition.Z;
		}

		public Vector3 Position
		{
			get { return m_vPosition; }
			set { m_vPosition = value; Invalidate(); }
		}

		public Vector2 Size
		{
			get { return m_vSize; }
			set { m_vSize = value; Invalidate(); }
		}

		public float Scale
		{
			get { return m_fScale; }
			set { m_fScale = value; Invalidate(); }
		}

		public float ZAngle
		{
			get { return m_fZAngle; }
			set { m_fZAngle = value; Invalidate(); }
		}

		public Vector2 ZRotationPivot
		{
			get { return m_vZRotationCenter; }
			set { m_vZRotationCenter = value; Invalidate(); }
		}

		public Vector2 BottomLeftOffset
		{
			get { return m_vBottomLeftOffset; }
			set { m_vBottomLeftOffset = value; }
		}

		public Vector4 Color
		{
			get { return m_vColor; }
			set { m_vColor = value; }
		}

		public Atlas Atlas
		{
			get { return m_pAtlas; }
			set { m_pAtlas = value; }
		}

		public Atlas GetAtlas()				{ return m_pAtlas; }
		public Vector3 GetPosition()		{ return m_vPosition; }
		public Vector2 GetSize()			{ return m_vSize; }
		public void SetPosition(Vector3 vPosition)	{ Position = vPosition; }
		public void SetSize(Vector2 vSize)			{ Size = vSize; }
		public void SetScale(float fScale)			{ Scale = fScale; }
		public void SetZAxisRotation(float fZAngle)	{ ZAngle = fZAngle; }
		public void SetColor(Vector4 vColor)		{ m_vColor = vColor; }

		// The collision box is the tile's frame: Size from BottomLeftOffset, scaled, turned by ZAngle
		public OBB2DCollisionElement CreateCollisionBoxFromTile()
		{
			OBB2DCollisionElement oBox = new OBB2DCollisionElement();
			UpdateCollisionBoxFromTile(oBox);
			return oBox;
		}

		/// <summary>
		/// The rotation is handed to the box around its center; ZRotationPivot is not used here.
		/// Example: position (100,50), size (40,20), scale 2 and offset (-10,0) give an 80x40 box
		/// centred at (100,50)+(-20,0)+(40,20) = (120,70).
		/// </summary>
		public void UpdateCollisionBoxFromTile(OBB2DCollisionElement oBox)
		{
			Vector2 vSize = m_vSize * m_fScale;
			Vector2 vCenter = new Vector2(m_vPosition.X, m_vPosition.Y) + m_vBottomLeftOffset * m_fScale + vSize / 2.0f;
			oBox.SetValues(vCenter, vSize.X, vSize.Y, m_fZAngle);
		}
	}
}
