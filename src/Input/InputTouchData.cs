using Sce.PlayStation.Core.Input;

namespace HillsOfGloryPSM.Input
{
	// One finger of one frame, in the SDK's input space (-0.5..0.5, x right, y down) that SpaceUtils converts from.
	// A new object each frame: ReorderTouchInput keeps last frame's list to match the fingers by distance.
	public class InputTouchData
	{
		/// <summary>
		/// Read-only after construction, so last frame's list kept by ReorderTouchInput cannot
		/// change.
		/// </summary>
		private float		m_fX;
		private float		m_fY;
		private TouchStatus	m_eStatus;

		public InputTouchData(TouchData oData)
		{
			m_fX = oData.X;
			m_fY = oData.Y;
			m_eStatus = oData.Status;
		}

		public float X
		{
			get { return m_fX; }
		}

		public float Y
		{
			get { return m_fY; }
		}

		public TouchStatus Status
		{
			get { return m_eStatus; }
		}
	}
}
