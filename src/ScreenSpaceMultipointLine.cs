/*
 * Draws a debug polyline as a line strip from points stored with z set to 0. Every point change
 * rebuilds the whole GPU vertex buffer from pointList. With fewer than two points no buffer
 * exists, so IsRenderable is false and Draw returns early.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	public class ScreenSpaceMultipointLine : IDebugDrawable
	{
		public bool IsRenderable( )
		{
			return vertices != null;
		}

		private VertexBuffer vertices = null;
		private Vector4 _color;

		public Vector4 Color 
		{ 
			get { return new Vector4(_color.X,_color.Y,_color.Z,_color.W); }
			set { _color = value; }
		}

		private List<Vector3> pointList;

		public ScreenSpaceMultipointLine(Vector4 color)
		{
			Color = color;
			pointList = new List<Vector3>();
		}

		public ScreenSpaceMultipointLine()
		{
			Color = Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.White;
			pointList = new List<Vector3>();
		}


		public ScreenSpaceMultipointLine(Vector2[] pointTable, Vector4 color)
		{
			Color = color;
			pointList = new List<Vector3>();
			foreach (var point in pointTable)
			{
				pointList.Add(new Vector3(point,0.0f));
			}

			FillVertexBuffer();
		}
		
		public ScreenSpaceMultipointLine(Vector2[] pointTable)
		{
			Color = Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.White;
			pointList = new List<Vector3>();
			foreach (var point in pointTable)
			{
				pointList.Add(new Vector3(point,0.0f));
			}
			
			FillVertexBuffer();
		}

		/// <summary>
		/// The old buffer is disposed before a new one sized to the current count is made; three
		/// points give a nine-float array laid out as x, y, z per vertex.
		/// </summary>
		private void FillVertexBuffer()
		{
			int lineVertexCount = pointList.Count;
			if( lineVertexCount < 2 )
			{
				vertices = null;
			}
			else
			{
				if( vertices != null )
					vertices.Dispose();
				vertices = new VertexBuffer(lineVertexCount, VertexFormat.Float3);
				float[] vertArray = new float[lineVertexCount*3];
				for(int i = 0; i < lineVertexCount; ++i)
				{
					Vector3 point = pointList[i];
					vertArray[i*3] = point.X;
					vertArray[i*3+1] = point.Y;
					vertArray[i*3+2] = point.Z;
				}
				vertices.SetVertices(vertArray);
			}
		}

		/// <summary>
		/// Each call rebuilds the whole buffer, so adding n points one by one does n rebuilds.
		/// </summary>
		public void AddPoint(Vector2 point)
		{
			pointList.Add(new Vector3(point,0.0f));
			FillVertexBuffer();
		}
		
		/// <summary>
		/// Uniform slot 0 takes the matrix and slot 1 the color, so the shader program passed in
		/// must declare them in that order.
		/// </summary>
		public void Draw(ref GraphicsContext graphics, ref ShaderProgram program, Matrix4 renderMatrix)
		{
			var lineVertexCount = pointList.Count;
			if( vertices == null || lineVertexCount < 2 )
				return;

			graphics.SetVertexBuffer(0, vertices);
			program.SetUniformValue(0, ref renderMatrix);
			program.SetUniformValue(1, ref _color);
			graphics.DrawArrays(DrawMode.LineStrip, 0, lineVertexCount);
		}
	}
}
