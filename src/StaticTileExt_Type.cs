/*
 * TilesEntry describes one frame in an atlas: its pixel rectangle, on-screen frame size, offset
 * and a horizontal flip flag. StaticTile turns an entry and the BaseTile state (position,
 * rotation, scale, current size, atlas) into a four-vertex triangle strip. The constructors and
 * Invalidate build that strip, and Display draws it after activating the atlas. The geometry
 * reflects that state as of its last build.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
public class TilesEntry
{
	private Vector2		_UVPosition		= Vector2.Zero;
	private Vector2		_UVSize			= Vector2.Zero;
	private Vector2		_FrameSize		= Vector2.Zero;
	private Vector2		_FrameOffset	= Vector2.Zero;
	private bool		_xFlip			= false;

	public TilesEntry(Vector2 uvPos, Vector2 uvSize, Vector2 frameSize)
	{
		_UVPosition		= uvPos;
		_UVSize			= uvSize;
		_FrameSize		= frameSize;
	}

	public TilesEntry(Vector2 uvPos, Vector2 uvSize, Vector2 frameSize, Vector2 frameOffset)
	{
		_UVPosition		= uvPos;
		_UVSize			= uvSize;
		_FrameSize		= frameSize;
		_FrameOffset	= frameOffset;
	}

	/// <summary>
	/// Leaves every field zero and unflipped.
	/// </summary>
	public TilesEntry()
	{
	}
	
	public bool GetFlipX()
	{
		return _xFlip;
	}

	public Vector2	GetOffset()
	{
		return FrameOffset;
	}
	
	public Vector2	GetFrameSize()
	{
		return FrameSize;
	}

	public Vector2	FrameOffset
	{
		get	{ return _FrameOffset; }
		set	{ _FrameOffset = value; }
	}

	public Vector2 FrameSize
	{
		get	{ return _FrameSize; }
		set	{ _FrameSize = value; }
	}
	
	public Vector2 UVPosition
	{
		get	{ return _UVPosition; }
		set	{ _UVPosition = value; }
	}
	
	public Vector2 UVSize
	{
		get	{ return _UVSize; }
		set	{ _UVSize = value; }
	}
	
	public bool XFlip
	{
		get	{ return _xFlip; }
		set	{ _xFlip = value; }
	}
}

public class StaticTile : BaseTile
{
	private Geometry	_geometry		= null;
	private TilesEntry	_tileEntry		= null;
	/// <summary>
	/// The size given at construction; a later size that differs from it crops the quad.
	/// </summary>
	private Vector2	_originalSize	= Vector2.Zero;
	
	public StaticTile(Vector2 size, TilesEntry entry) : base(size)
	{
		_originalSize	= size;
		_tileEntry		= entry;
		BuildGeometry();
	}

	public StaticTile(StaticTile copy) : base((BaseTile)copy)
	{
		_originalSize	= copy._originalSize;
		// The entry is shared by reference, not copied, while the geometry is built anew.
		_tileEntry		= copy._tileEntry;
		BuildGeometry();
	}

	public override void Dispose()
	{
		if (_geometry != null)
		{
			_geometry.Dispose();
			// Nulled so that a second Dispose does nothing.
			_geometry	= null;
		}
	}

	private void BuildGeometry()
	{
		if (_geometry != null)
		{
			_geometry.Dispose();
		}

		
		_geometry		= new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);

		Atlas pAtlas	= Atlas;
		// Without an atlas, the new geometry is left empty.
		if (pAtlas == null)
			return;

		float ratiow	= 1.0f;
		float ratioh	= 1.0f;
		// When the size differs from the original, the quad and its UVs shrink by the same ratio,
		// so the tile is cropped rather than squashed. An original of 64×32 resized to 32×32 gives
		// ratiow 0.5 and ratioh 1: half the width, and the half of the image at unit U = 0.
		if (_originalSize != m_vSize)
		{
			ratiow		= m_vSize.X / _originalSize.X;
			ratioh		= m_vSize.Y / _originalSize.Y;
		}

		Matrix4 texMat	= pAtlas.GetTextureMatrix(_tileEntry);
		Vector4 tmpVec4;

		// Transforms apply inner-first: frame offset, then uniform scale, then rotation about
		// m_vZRotationCenter, then translation to Position. The offset is therefore scaled and
		// rotated along with the quad.
		Matrix4 modelMat	= Matrix4.Identity;
		modelMat			*= Matrix4.Translation(Position);
		if (m_fZAngle != 0.0f)
		{
			Vector3 rotationCenterMat	= new Vector3(m_vZRotationCenter, 0.0f);
			modelMat	*= Matrix4.Translation(rotationCenterMat);
			modelMat	*= Matrix4.RotationZ(m_fZAngle);
			modelMat	*= Matrix4.Translation(-rotationCenterMat);
		}
		modelMat			*= Matrix4.Scale(m_fScale, m_fScale, m_fScale);
		
		Vector2 framePos	= _tileEntry.FrameOffset;
		modelMat			*= Matrix4.Translation(new Vector3(framePos, 0.0f));
		
		Vector2 currentSize	= _tileEntry.FrameSize;
		
		VertexEntry		vertex1;
		VertexEntry		vertex2;
		VertexEntry		vertex3;
		VertexEntry		vertex4;
		
		// Vertices go origin, up, far corner, right; unit V = 1 sits at Y = 0.
		if (!_tileEntry.XFlip)
		{
			tmpVec4		= texMat * new Vector4(0.0f, 1.0f, 0.0f, 1.0f);
			vertex1	= new VertexEntry(
					modelMat.TransformPoint(Vector3.Zero),
					new Vector2(tmpVec4.X, tmpVec4.Y)
					);

			tmpVec4		= texMat * new Vector4(0.0f, 1.0f - ratioh, 0.0f, 1.0f);
			vertex2	= new VertexEntry(
					modelMat.TransformPoint(new Vector3(0, currentSize.Y * ratioh, 0)),
					new Vector2(tmpVec4.X, tmpVec4.Y)
					);

			tmpVec4		= texMat * new Vector4(ratiow, 1.0f - ratioh, 0.0f, 1.0f);
			vertex3	= new VertexEntry(
					modelMat.TransformPoint(new Vector3(currentSize.X * ratiow, currentSize.Y * ratioh, 0.0f)),
					new Vector2(tmpVec4.X, tmpVec4.Y)
					);

			tmpVec4		= texMat * new Vector4(ratiow, 1.0f, 0.0f, 1.0f);
			vertex4	= new VertexEntry(
					modelMat.TransformPoint(new Vector3(currentSize.X * ratiow, 0.0f, 0.0f)),
					new Vector2(tmpVec4.X, tmpVec4.Y)
					);
			
			_geometry.AddVertex(vertex1);
			_geometry.AddVertex(vertex2);
			_geometry.AddVertex(vertex3);
			_geometry.AddVertex(vertex4);
		}
		else
		{
			// The positions and their order of addition are the same, but each vertex takes the UV
			// of its mirror across the vertical middle, so the image is flipped left to right.
			tmpVec4		= texMat * new Vector4(ratiow, 1.0f, 0.0f, 1.0f);
			vertex4	= new VertexEntry(
					modelMat.TransformPoint(Vector3.Zero),
					new Vector2(tmpVec4.X, tmpVec4.Y)
					);

			tmpVec4		= texMat * new Vector4(ratiow, 1.0f - ratioh, 0.0f, 1.0f);
			vertex3	= new VertexEntry(
					modelMat.TransformPoint(new Vector3(0.0f, currentSize.Y * ratioh, 0.0f)),
					new Vector2(tmpVec4.X, tmpVec4.Y)
					);

			tmpVec4		= texMat * new Vector4(0.0f, 1.0f - ratioh, 0.0f, 1.0f);
			vertex2	= new VertexEntry(
					modelMat.TransformPoint(new Vector3(currentSize.X * ratiow, currentSize.Y * ratioh, 0.0f)),
					new Vector2(tmpVec4.X, tmpVec4.Y)
					);

			tmpVec4		= texMat * new Vector4(0.0f, 1.0f, 0.0f, 1.0f);
			vertex1	= new VertexEntry(
					modelMat.TransformPoint(new Vector3(currentSize.X * ratiow, 0, 0)),
					new Vector2(tmpVec4.X, tmpVec4.Y)
					);
			
			_geometry.AddVertex(vertex4);
			_geometry.AddVertex(vertex3);
			_geometry.AddVertex(vertex2);
			_geometry.AddVertex(vertex1);
		}
		
		// Strip order 0, 1, 3, 2 gives triangles (0, 1, 3) and (1, 3, 2), which cover the quad in
		// both branches.
		_geometry.AddTriangleStripIndice(0);
		_geometry.AddTriangleStripIndice(1);
		_geometry.AddTriangleStripIndice(3);
		_geometry.AddTriangleStripIndice(2);
		
		_geometry.UpdatePtr();
	}
	
	public override BaseTile Clone()
	{
		return new StaticTile(this);
	}

	public override BaseTile DynamicClone()
	{
		return new DynamicTile(this);
	}

	public override void Display()
	{
		BaseGraphicsDevice	pDevice	= AppMain.application.Graphic;
		// The tile colour is set before drawing; DisplayForDynamicTile skips this and leaves
		// whatever colour the caller set.
		AppMain.application.Graphic.SetCurrentColor(m_vColor);
		Atlas.ActivateAtlas();
		_geometry.Display();
	}

	public void DisplayForDynamicTile()
	{
		Atlas.ActivateAtlas();
		_geometry.Display();
	}
	
	public override void Invalidate()
	{
		BuildGeometry();
	}
}
}
