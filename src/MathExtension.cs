/*
 * Float constants for degree/radian conversion and a quarter turn in radians.
 */
using System;

namespace HillsOfGloryPSM
{
	public static class MathExtension
	{
		public const float ConvertDegToRad = (float)(Math.PI / 180.0);
		public const float ConvertRadToDeg = (float)(180.0 / Math.PI);
		public const float PiOver2 = (float)(Math.PI / 2.0);
	}
}
