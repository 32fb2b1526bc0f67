/*
 * Draws a shared StaticTile at its own position, rotation, scale and colour by setting a
 * model-view matrix around the reference tile's Display call, so many instances can draw the same
 * reference tile. Invalidate must run after the transform fields change, because Display uses only
 * the matrix Invalidate last built.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace HillsOfGloryPSM
{
	public class DynamicTile : BaseTile
	{
		BaseGraphicsDevice _graph = null;
		Matrix4             _transformMatrix = Matrix4.Identity;
		
		StaticTile _referenceTile = null;
		
		public DynamicTile(StaticTile referenceTile) : base(referenceTile.Size)
		{
			_graph = AppMain.application.Graphic;
			_transformMatrix = Matrix4.Identity;
			_referenceTile = referenceTile;
		}

		public DynamicTile(DynamicTile copy) : base(copy)
		{
			_graph = AppMain.application.Graphic;
			_transformMatrix = copy._transformMatrix;
			_referenceTile = copy._referenceTile;
		}
		
		public override void Display()
		{
			_graph.SetCurrentColor(Color);

			// The caller's model-view is pushed and then restored, and the colour is reset to
			// white afterwards, so later draws are not affected.
			_graph.PushModelviewMatrix();
			_graph.SetModelViewMatrix(_transformMatrix);

			_referenceTile.Display();

			_graph.PopModelviewMatrix();

			_graph.SetCurrentColor(Vector4.One);
		}
		
		public override void Invalidate()
		{
			// Combines position, rotation about m_vZRotationCenter and uniform scale into one
			// matrix by pre-multiplying each step.
			_transformMatrix = Matrix4.Translation(m_vPosition);
			
			_transformMatrix = Matrix4.Translation(new Vector3(m_vZRotationCenter, 0.0f)) * _transformMatrix;
			_transformMatrix = Matrix4.RotationZ(m_fZAngle) * _transformMatrix;
			_transformMatrix = Matrix4.Translation(new Vector3(-m_vZRotationCenter, 0.0f)) * _transformMatrix;
			
			_transformMatrix = Matrix4.Scale(new Vector3(m_fScale, m_fScale, m_fScale)) * _transformMatrix;
		}
		
		/// <summary>
		/// Both clones share the reference tile and copy the last built matrix.
		/// </summary>
		public override BaseTile Clone()
		{
			return new DynamicTile(this);
		}
		
		public override BaseTile DynamicClone()
		{
			return new DynamicTile(this);
		}
		
		/// <summary>
		/// Releases nothing and leaves the reference tile untouched.
		/// </summary>
		public override void Dispose()
		{
			
		}
	}
}
