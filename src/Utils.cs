/*
 * Describes one vertex: position, a first and second texture coordinate, and an RGBA color. It
 * packs to and from a flat float array for vertex buffers. The array holds nine floats in the
 * order position x, y, z, UV u, v, and color r, g, b, a. UV2 is not part of that layout.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.UI;

namespace HillsOfGloryPSM
{
	public class VertexEntry
	{
		public VertexEntry(VertexEntry oCopy)
		{
			this.Coord = oCopy.Coord;
			this.UV = oCopy.UV;
			this.Color = oCopy.Color;
		}

		/// <summary>
		/// Leaves every vector at zero, so the color is black with alpha 0.
		/// </summary>
		public VertexEntry()
		{
		}

		/// <summary>
		/// The color defaults to opaque white (1, 1, 1, 1) and UV stays at (0, 0).
		/// </summary>
		public VertexEntry(Vector3 vCoord)
		{
			this.Coord = vCoord;
			this.Color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
		}

		public VertexEntry(Vector3 vCoord, Vector2 vUV, Vector4 vColor)
		{
			this.Coord = vCoord;
			this.UV = vUV;
			this.Color = vColor;
		}

		public VertexEntry(Vector3 vCoord, Vector2 vUV)
		{
			this.Coord = vCoord;
			this.UV = vUV;
			this.Color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
		}
		
		private Vector3 _Coord;
		public Vector3 Coord 
		{ 
			get { return _Coord; }
			set { _Coord = value; }
		}
		
		private Vector2 _UV;
		public Vector2 UV 
		{ 
			get { return _UV; }
			set { _UV = value; }
		}
		
		private Vector2 _UV2;
		public Vector2 UV2 
		{ 
			get { return _UV2; }
			set { _UV2 = value; }
		}
		
		private Vector4 _Color;
		public Vector4 Color 
		{ 
			get { return _Color; }
			set { _Color = value; }
		}

		// Functions to help for Vertex arrays
		public static readonly int VERTEX_INNER_COUNT = 9;

		/// <summary>
		/// Example: position (1, 2, 3), UV (0.5, 0.25) and white color give [1, 2, 3, 0.5, 0.25, 1,
		/// 1, 1, 1].
		/// </summary>
		public float[] ToArray()
		{
			float[] res = new float[VertexEntry.VERTEX_INNER_COUNT];
			res[0] = Coord.X;
			res[1] = Coord.Y;
			res[2] = Coord.Z;
			res[3] = UV.X;
			res[4] = UV.Y;
			res[5] = Color.X;
			res[6] = Color.Y;
			res[7] = Color.Z;
			res[8] = Color.W;
			return res;
		}

		/// <summary>
		/// Reads indices 0 to 8 and throws IndexOutOfRangeException for a shorter array. Extra
		/// entries are ignored, and UV2 keeps its previous value.
		/// </summary>
		public void FromArray(float[] array)
		{
			Coord = new Vector3(array[0], array[1], array[2]);
			UV = new Vector2(array[3], array[4]);
			Color = new Vector4(array[5], array[6], array[7], array[8]);
		}
	}
}
