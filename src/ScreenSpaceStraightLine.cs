/*
 * Draws one fixed debug segment between two screen points. The two-vertex buffer is filled once in
 * the constructor with z set to 0, and Draw binds it with the matrix in uniform slot 0 and the
 * color in slot 1.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	public class ScreenSpaceStraightLine : IDebugDrawable
	{
		private VertexBuffer _vertices;
		private Vector4 _color;

		public Vector4 Color 
		{ 
			get { return new Vector4(_color.X,_color.Y,_color.Z,_color.W); }
			set { _color = value; }
		}

		public ScreenSpaceStraightLine(Vector2 point0, Vector2 point1, Vector4 color)
		{
			_vertices = new VertexBuffer(2, VertexFormat.Float3);
			_color = color;

			float[] lineVertexArray =
			{
				point0.X,point0.Y,0.0f,
				point1.X,point1.Y,0.0f,
			};
			
			_vertices.SetVertices(0, lineVertexArray);
		}

		public void Draw(ref GraphicsContext graphics, ref ShaderProgram program, Matrix4 renderMatrix)
		{
			graphics.SetVertexBuffer(0, _vertices);
			program.SetUniformValue(0, ref renderMatrix);
			program.SetUniformValue(1, ref _color);
			graphics.DrawArrays(DrawMode.LineStrip, 0, 2);
		}
	}
}
