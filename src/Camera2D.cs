/*
 * Stores a 2D camera position and size; SetCamera passes both to the application's graphics to set
 * a 2D projection.
 */
namespace HillsOfGloryPSM
{
using Sce.PlayStation.Core;


public class Camera2D
{
	private Vector2 m_vPosition; 
	private Vector2 m_vSize;
	public Camera2D()
	{
	}
	
	public void SetCamera()
	{
		AppMain.application.Graphic.Set2DProjection(m_vPosition, m_vSize);
	}
	
	public void SetPosition(Vector2 vPosition)
	{
		m_vPosition = vPosition;
	}

	public Vector2 GetPosition()
	{
		return m_vPosition;
	}
	public void SetSize(Vector2 vSize)
	{
		m_vSize = vSize;
	}
	

	public Vector2 GetSize()
	{
		return m_vSize;
	}
}
}
