// Stand-in for the PSM SDK (Sce.PlayStation.Core.Graphics), written from the game's calls.
// Nothing is drawn: the drawing calls do nothing; SwapBuffers paces the loop at 60 frames a second like the device's vsync.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Sce.PlayStation.Core.Graphics
{
	public enum EnableMode { ScissorTest, Blend, DepthTest }
	public enum BlendFuncMode { Add }
	public enum BlendFuncFactor { SrcAlpha, OneMinusSrcAlpha }
	public enum DrawMode { LineStrip, Triangles, TriangleStrip }
	public enum PixelFormat { Rgba, Rgba4444, Rgba5551, Alpha }
	public enum VertexFormat { Float2, Float3, Float4 }

	// Not in the SDK: target of an unused alias in src.
	public struct Color { }

	public class FrameBuffer
	{
		public int Width { get; private set; }
		public int Height { get; private set; }

		public FrameBuffer(int width, int height) { Width = width; Height = height; }
	}

	public class GraphicsContext : IDisposable
	{
		private static readonly long s_lFrameTicks = Stopwatch.Frequency / 60;
		private readonly Stopwatch m_oClock = Stopwatch.StartNew();
		private long m_lNextFrame;

		public FrameBuffer Screen { get; private set; }

		public GraphicsContext() { Screen = new FrameBuffer(960, 544); }

		public void SwapBuffers()
		{
			long now = m_oClock.ElapsedTicks;
			if (now < m_lNextFrame)
			{
				Thread.Sleep(TimeSpan.FromSeconds((double)(m_lNextFrame - now) / Stopwatch.Frequency));
				while (m_oClock.ElapsedTicks < m_lNextFrame)
				{
					Thread.SpinWait(100);
				}
			}
			m_lNextFrame = Math.Max(now, m_lNextFrame) + s_lFrameTicks;
		}

		public void SetViewport(int x, int y, int w, int h) { }
		public void SetScissor(int x, int y, int w, int h) { }
		public void Enable(EnableMode mode) { }
		public void Disable(EnableMode mode) { }
		public void SetShaderProgram(ShaderProgram program) { }
		public void SetTexture(int index, Texture texture) { }
		public void SetVertexBuffer(int index, VertexBuffer buffer) { }
		public void DrawArrays(DrawMode mode, int first, int count) { }
		public void SetBlendFunc(BlendFuncMode mode, BlendFuncFactor src, BlendFuncFactor dst) { }
		public void Dispose() { }
	}

	public class ShaderProgram : IDisposable
	{
		public ShaderProgram(string file) { }

		public int FindUniform(string name) { return 0; }
		public void SetUniformValue(int index, ref Matrix4 value) { }
		public void SetUniformValue(int index, ref Vector4 value) { }
		public void SetUniformValue(int index, float value) { }
		public void Dispose() { }
	}

	public class VertexBuffer : IDisposable
	{
		public VertexBuffer(int vertexCount, params VertexFormat[] formats) : this(vertexCount, 0, formats) { }
		public VertexBuffer(int vertexCount, int indexCount, params VertexFormat[] formats) { }

		public void SetVertices(int stream, Array vertices) { }
		public void SetVertices(Array vertices) { }
		public void SetIndices(ushort[] indices) { }
		public void Dispose() { }
	}

	public class Texture : IDisposable
	{
		public int Width { get; protected set; }
		public int Height { get; protected set; }

		public void Dispose() { }
	}

	public class Texture2D : Texture
	{
		// The game's art is not in the repo: a missing file gives a blank 512x512 texture.
		public Texture2D(string file, bool mipmap, PixelFormat format)
		{
			Width = Height = 512;
			if (File.Exists(file))
			{
				byte[] header = new byte[24];
				using (FileStream stream = File.OpenRead(file))
				{
					stream.ReadExactly(header, 0, 24);
				}
				// Only the image size is read here, as the big-endian width and height that a PNG
				// file keeps at byte offsets 16 and 20 of its header; no pixels are loaded. The
				// SDK's Texture2D decodes the whole image into a usable texture.
				Width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
				Height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
			}
		}
	}
}
