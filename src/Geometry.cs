/*
 * Keeps a mesh as lists of vertex entries and 16-bit indices and builds from them the VertexBuffer
 * that the Display overloads pass to the application's renderer. Callers append vertices and
 * indices, then call UpdatePtr to rebuild the buffer. On the thread named "LoadingThread",
 * UpdatePtr only queues the geometry in the shared static DelayedUpdate list, and
 * ExecuteDelayedUpdates builds the queued buffers later in batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sce.PlayStation.Core.Graphics;

namespace HillsOfGloryPSM
{
	public class Geometry : IDisposable
	{
		/// <summary>
		/// UpdatePtr and ExecuteDelayedUpdates touch this list only inside lock(DelayedUpdate),
		/// since it is fed from the loading thread and drained from another.
		/// </summary>
		public static List<Geometry> DelayedUpdate = new List<Geometry>();
		
		private List<VertexEntry> m_Vertex;
		private List<ushort> m_Indices;
		private VertexBuffer m_VertexBuffer;
		private ePrimitiveType m_PrimitiveType;
		
		public void Dispose()
		{
			if(m_VertexBuffer != null)
			{
				m_VertexBuffer.Dispose();
			}
		}

		/// <summary>
		/// The copy has no vertex buffer until UpdatePtr runs on it. Its vertex and index lists are
		/// new lists, so appending to one mesh leaves the other unchanged.
		/// </summary>
		public Geometry(Geometry oCopy)
		{
			m_Vertex = new List<VertexEntry>();
			
			foreach(VertexEntry oEntry in oCopy.m_Vertex)
			{
				m_Vertex.Add(new VertexEntry(oEntry));
			}
			
			m_Indices = new List<ushort>(oCopy.m_Indices);
			m_PrimitiveType = oCopy.m_PrimitiveType;
			UseTexture = oCopy.UseTexture;
			UsingVertexColor = oCopy.UsingVertexColor;
		}
		
		public Geometry(ePrimitiveType eType)
		{
			m_Vertex = new List<VertexEntry>();
			m_Indices = new List<ushort>();
			m_PrimitiveType = eType;
			UseTexture = true;
		}
		
		public void Display()
		{
			AppMain.application.Graphic.Render(this);
		}

		public void Display(int iPrimitiveCount)
		{
			AppMain.application.Graphic.Render(this, iPrimitiveCount);
		}

		public void Display(int iOffset, int iPrimitiveCount)
		{
			if(iPrimitiveCount == 0)
				return;
			AppMain.application.Graphic.Render(this, iOffset, iPrimitiveCount);
		}
		
		public ushort AddVertex(VertexEntry oEntry)
		{
			m_Vertex.Add(oEntry);
			// The returned value is the vertex's position in the list, ready to pass to the index
			// methods. Past 65535 vertices the ushort cast wraps, so 65536 becomes 0.
			return (ushort)(m_Vertex.Count - 1);
		}
		
		public static void ExecuteDelayedUpdates()
		{
			lock(DelayedUpdate)
			{
				// At most 50 queued geometries are built per call, oldest first, and the rest wait
				// for later calls. For example, 120 queued take three calls: 50, 50, then 20.
				int count = DelayedUpdate.Count > 50 ? 50 : DelayedUpdate.Count;
				for(int i = 0; i < count; ++i)
				{
					DelayedUpdate[0].UpdatePtr();
					DelayedUpdate.RemoveAt(0);
				}
			}
		}
		
		public void UpdatePtr()
		{
			// Here the geometry only queues itself and keeps its old buffer. The build happens
			// when ExecuteDelayedUpdates calls this method again on a thread with another name.
			if(Thread.CurrentThread.Name == "LoadingThread")
			{
				lock(DelayedUpdate)
				{
					DelayedUpdate.Add(this);
				}
				return;
			}
			
			if(m_VertexBuffer != null)
			{
				m_VertexBuffer.Dispose();
			}
			
			// The buffer has three streams: position (Float3), UV (Float2) and color (Float4).
			// Stream numbers 0, 1 and 2 in SetVertices below follow this order.
			m_VertexBuffer = new VertexBuffer(
				m_Vertex.Count,
				m_Indices.Count,
				new VertexFormat[]{
					VertexFormat.Float3, VertexFormat.Float2, VertexFormat.Float4}
			); 
			
			// An empty mesh still gets a sized but unfilled buffer.
			if(m_Vertex.Count == 0 || m_Indices.Count == 0)
				return;

			List<float> oVertex = new List<float>();
			List<float> oUV = new List<float>();
			List<float> oColor = new List<float>();
			
			foreach(VertexEntry vert in m_Vertex)
			{
				oVertex.Add(vert.Coord.X);
				oVertex.Add(vert.Coord.Y);
				oVertex.Add(vert.Coord.Z);
			}
			
			foreach(VertexEntry vert in m_Vertex)
			{
				oUV.Add(vert.UV.X);
				oUV.Add(vert.UV.Y);
			}
			
			foreach(VertexEntry vert in m_Vertex)
			{
				oColor.Add( (float)vert.Color.R );
				oColor.Add( (float)vert.Color.G );
				oColor.Add( (float)vert.Color.B );
				oColor.Add( (float)vert.Color.A );
			}
		
			m_VertexBuffer.SetVertices(0, oVertex.ToArray());
			m_VertexBuffer.SetVertices(1, oUV.ToArray());
			m_VertexBuffer.SetVertices(2, oColor.ToArray());
			
			m_VertexBuffer.SetIndices(m_Indices.ToArray());
		}
		
		public VertexBuffer GetVertexBuffer()
		{
			return m_VertexBuffer;
		}
		
		public void AddTriangleIndice(ushort iIndex)
		{
			m_Indices.Add(iIndex);
		}

		public void AddTriangleStripIndice(ushort iIndex)
		{
			m_Indices.Add(iIndex);
		}		
		
		public List<VertexEntry> GetVertexEntries()
		{
			return m_Vertex;
		}

		public float[] GetInterleavedArray()
		{
			float[] array = new float[m_Vertex.Count * VertexEntry.VERTEX_INNER_COUNT];
			int iIndex = 0;
			foreach(VertexEntry oEntry in m_Vertex)
			{
				float[] array2 = oEntry.ToArray();
				for(int i = 0; i < VertexEntry.VERTEX_INNER_COUNT; i++)
				{
					array[iIndex++] = array2[i];
				}
			}
			return array;
		}
		
		/// <summary>
		/// The array needs at least GetVertexCount() * VERTEX_INNER_COUNT floats, laid out as
		/// GetInterleavedArray produces them. A shorter array throws partway, after earlier
		/// vertices are already changed. The vertex buffer is not rebuilt here.
		/// </summary>
		public void UpdateFromInterleavedArray(float[] array)
		{
			int increment = VertexEntry.VERTEX_INNER_COUNT;
			int iIndex = 0;
			
			foreach(VertexEntry oEntry in m_Vertex)
			{
				float[] array2 = new float[VertexEntry.VERTEX_INNER_COUNT];
				for(int i = 0; i < VertexEntry.VERTEX_INNER_COUNT; i++)
				{
					array2[i] = array[iIndex+i];
				}	
				
				oEntry.FromArray(array2);
				iIndex+=increment;
			}
		}
		
		/// <summary>
		/// Triangles take three indices each, so 9 gives 3. A strip gives count minus 2, so 6 gives
		/// 4, and 3 or fewer give 0. Any other type counts two indices per primitive, so 8 gives 4.
		/// </summary>
		public int GetPrimitiveCount()
		{
			switch(m_PrimitiveType)
			{
			case ePrimitiveType.ePrimitiveTypeTriangles:
				return m_Indices.Count / 3;
			case ePrimitiveType.ePrimitiveTypeTriangleStrip:
				return m_Indices.Count > 3 ? m_Indices.Count - 2 : 0;
			}
			
			return m_Indices.Count / 2;
		}
		
		public int GetIndiceCount()
		{
			return m_Indices.Count;
		}

		public bool UsingVertexColor{get;set;}
		public bool Multitextured{get;set;}
		public bool UseTexture{get;set;}
		
		public ePrimitiveType GeometryPrimitiveType
		{
			get
			{
				return m_PrimitiveType;
			}
			
			set
			{
				m_PrimitiveType = value;
			}
		}

		public int GetVertexCount()
		{
			return m_Vertex.Count;
		}
		
	}
	
}
