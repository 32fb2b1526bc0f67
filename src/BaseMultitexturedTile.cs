/*
 * Draws one quad that samples two textures: tile1 from the tile's main Atlas and tile2 from
 * Atlas2, with both UV sets laid on the same corners. Compose stores the pair in the object the
 * subclass returns from GetBase and builds geometry sized to tile1's frame. BuildGeometry can run
 * again later and reads the entries back from that same object.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	public abstract class BaseMultitexturedTile : BaseTile
	{
		protected Atlas _atlas2 = null;
		protected string _shaderName = null;
		
		protected abstract MultitexturedTileBase GetBase();
		
		public Atlas Atlas2
		{
			get { return _atlas2; }
			set { _atlas2 = value; }
		}
		
		public string ShaderName
		{
			get { return _shaderName; }
			set { _shaderName = value; }
		}
		
		public BaseMultitexturedTile(Vector2 size) : base (size)
		{
		}
		
		public BaseMultitexturedTile(Vector2 size, string shaderName) : base (size)
		{
			_shaderName = shaderName;
		}
		
		public BaseMultitexturedTile(BaseMultitexturedTile copy) : base (copy)
		{
			_atlas2 = copy._atlas2;
			_shaderName = copy._shaderName;
		}
		
		/// <summary>
		/// Must run only after the subclass has its base object, because GetBase is called here.
		/// The stored geometry is null while either atlas is unset.
		/// </summary>
		public void Compose(TilesEntry tileEntry1, TilesEntry tileEntry2)
		{
			MultitexturedTileBase baseTile = GetBase();
			baseTile.tile1 = tileEntry1;
			baseTile.tile2 = tileEntry2;
			baseTile.geometry = BuildGeometry (tileEntry1.FrameSize);
		}
		
		/// <summary>
		/// Returns null unless both atlases are set. The quad is turned about its own centre by
		/// m_fZAngle, converted from degrees to radians (90 gives about 1.5708), and is then moved
		/// to m_vPosition.
		/// </summary>
		protected Geometry BuildGeometry(Vector2 size)
		{
			Geometry geometry = new Geometry(ePrimitiveType.ePrimitiveTypeTriangleStrip);
			geometry.Multitextured = true;

			if (Atlas == null || Atlas2 == null)
				return null;
		   
		   	Vector4 t;
			MultitexturedTileBase baseTile = GetBase();
						
			Matrix4 mat = Atlas.GetTextureMatrix(baseTile.tile1);
		   	
			Matrix4 transformMatrix = Matrix4.Identity;
			
			transformMatrix = transformMatrix * Matrix4.Translation(m_vPosition);
			transformMatrix = transformMatrix * Matrix4.Translation(new Vector3(size / 2.0f, 0.0f));
			transformMatrix = transformMatrix * Matrix4.RotationZ((m_fZAngle * 3.1415927f) / 180.0f);
			transformMatrix = transformMatrix * Matrix4.Translation(new Vector3(-size / 2.0f, 0.0f));						
			
		   	// Quad corner (0,0) takes texture point (0,1) and corner (0,size.Y) takes (0,0), so v
		   	// runs opposite to y. The second atlas uses the same corner pattern below.
		   	t = mat * new Vector4(0, 1, 0, 1);
		   	VertexEntry v1 = new VertexEntry(transformMatrix.TransformPoint(Vector3.Zero), new Vector2(t.X, t.Y));

		   	t = mat * new Vector4(0, 0, 0, 1);
		   	VertexEntry v2 = new VertexEntry(transformMatrix.TransformPoint(new Vector3(0f, size.Y, 0f)), new Vector2(t.X, t.Y));

		   	t = mat * new Vector4(1, 0, 0, 1);
		   	VertexEntry v3 = new VertexEntry(transformMatrix.TransformPoint(new Vector3(size.X, size.Y, 0f)), new Vector2(t.X, t.Y));

		   	t = mat * new Vector4(1, 1, 0, 1);
		   	VertexEntry v4 = new VertexEntry(transformMatrix.TransformPoint(new Vector3(size.X, 0f, 0f)), new Vector2(t.X, t.Y));

			mat = Atlas2.GetTextureMatrix(baseTile.tile2);
			
		   	t = mat * new Vector4(0, 1, 0, 1);
			v1.UV2 = new Vector2(t.X, t.Y);

		   	t = mat * new Vector4(0, 0, 0, 1);
			v2.UV2 = new Vector2(t.X, t.Y);

		   	t = mat * new Vector4(1, 0, 0, 1);
			v3.UV2 = new Vector2(t.X, t.Y);

		   	t = mat * new Vector4(1, 1, 0, 1);
			v4.UV2 = new Vector2(t.X, t.Y);
			
		   	geometry.AddVertex(v1);
		   	geometry.AddVertex(v2);
		   	geometry.AddVertex(v3);
		   	geometry.AddVertex(v4);
				   
		   	// This is the same 0, 1, 3, 2 strip order as the animated tiles, which turns the four
		   	// rim-ordered vertices into two covering triangles.
		   	geometry.AddTriangleStripIndice(0);
		   	geometry.AddTriangleStripIndice(1);
		   	geometry.AddTriangleStripIndice(3);
		   	geometry.AddTriangleStripIndice(2);

		   	geometry.UpdatePtr();
	
			return geometry;
		}
	}
}
