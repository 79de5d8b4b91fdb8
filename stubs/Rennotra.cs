// Stand-in for the Rennotra utility library.
using UnityEngine;

namespace Rennotra.Math
{
	public static class Curves
	{
		public static AnimationCurve CreateSmoothCurve() { return AnimationCurve.EaseInOut(0, 0, 1, 1); }
	}

	public static class Math
	{
		public static bool IsInteger(float value) { return value % 1 == 0; }
	}
}

namespace Rennotra
{
	public static class Prefs
	{
		/// The stand-in loads no settings.
		public static void LoadGameSettings() { }
	}
}
