namespace HillsOfGloryPSM
{
	// An object owned by a Scene.
	public class SceneNode
	{
		private Scene	m_pScene;

		/// <summary>
		/// The scene is fixed at construction. There is no way to move a node to another scene.
		/// </summary>
		public SceneNode(Scene pScene)
		{
			m_pScene = pScene;
		}

		public Scene GetScene()
		{
			return m_pScene;
		}
	}
}
