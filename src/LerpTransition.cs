/*
 * Turns the timed progress of BasicTransition into interpolated values: each update lerps between
 * a start and an end value at the current progress and passes the result to a setter. The typed
 * subclasses plug in the library Lerp for Vector2, Vector3 or Vector4, or a local float lerp.
 */
using Sce.PlayStation.Core;

namespace HillsOfGloryPSM
{
	public class	LerpTransition<T> : BasicTransition
	{
		private T	m_vStart;
		private T	m_vEnd;
		
		public delegate void TSetter(T t);
		public delegate T TLerpFunction(T t1, T t2, float f);

		private TSetter			m_oSetter;
		private TLerpFunction	m_oLerpFunc;

		public LerpTransition(T vStart, T vDest, TSetter oSetter, TLerpFunction oLerpFunction, float fDuration)
			:base (fDuration)
		{
			m_vStart = vStart;
			m_vEnd = vDest;
			m_oSetter = oSetter;
			m_oLerpFunc = oLerpFunction;
		}

		protected override void InternalUpdate()
		{
			// Skipped if either delegate is null. Progress is not clamped, so a late update can
			// overshoot: with the float lerp, progress 1.2 from 0 to 10 gives 12.
			if (m_oSetter != null && m_oLerpFunc != null)
				m_oSetter(m_oLerpFunc(m_vStart, m_vEnd, GetLastProgressionPercent()));
		}
	};

	public class	Vector2LerpTransition : LerpTransition<Vector2>
	{
		public Vector2LerpTransition(Vector2 vStart, Vector2 vDest, TSetter oSetter, float fDuration)
			: base(vStart, vDest, oSetter, Vector2.Lerp, fDuration)
		{ }
	};

	public class Vector3LerpTransition : LerpTransition<Vector3>
	{
		public Vector3LerpTransition(Vector3 vStart, Vector3 vDest, TSetter oSetter, float fDuration)
			: base(vStart, vDest, oSetter, Vector3.Lerp, fDuration)
		{ }
	};

	public class Vector4LerpTransition : LerpTransition<Vector4>
	{
		public Vector4LerpTransition(Vector4 vStart, Vector4 vDest, TSetter oSetter, float fDuration)
			: base(vStart, vDest, oSetter, Vector4.Lerp, fDuration)
		{ }
	}

	class FloatLerpTransition : LerpTransition<float>
	{
		public FloatLerpTransition(float fStart, float fDest, TSetter oSetter, float fDuration)
			: base(fStart, fDest, oSetter, Lerp, fDuration)
		{}

		/// <summary>
		/// Unclamped linear interpolation: 2 to 6 at 0.25 gives 3.
		/// </summary>
		static float Lerp(float fStart, float fEnd, float fT)
		{
			return fStart + ((fEnd - fStart) * fT);
		}
	};
};
