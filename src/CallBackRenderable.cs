namespace HillsOfGloryPSM
{
	// A Renderable that draws by calling its delegate, sorted by the value its owner sets.
	public class CallBackRenderable : Renderable
	{
		public delegate void RenderOperationDisplayCallback();

		private float							m_fSortValue;
		private RenderOperationDisplayCallback	m_pCallback;

		/// <summary>
		/// The callback must be non-null, because Display calls it without a check.
		/// </summary>
		public CallBackRenderable(float fSortValue, RenderOperationDisplayCallback pCallback)
		{
			m_fSortValue = fSortValue;
			m_pCallback = pCallback;
		}

		/// <summary>
		/// Takes effect the next time the sort value is read.
		/// </summary>
		public void SetSortValue(float fSortValue)
		{
			m_fSortValue = fSortValue;
		}

		public override float GetSortValue()
		{
			return m_fSortValue;
		}

		public override void Display()
		{
			m_pCallback();
		}
	}
}
