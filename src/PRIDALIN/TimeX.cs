/*
 * Keeps 256 time-scale slots, which are set to 1 on first read and can be changed all at once to 0
 * or 1.
 */
using UnityEngine;

namespace PRIDALIN
{
	public class TimeX
	{
		// TIME SCALE MANAGER

		private static float[] _timeScale = new float[256];
		private static bool istimeInitDone = false;

		public static float[] timeScale {
			get {
				if(!istimeInitDone)
				{
					// Set before normalizing, because NormalizeAllTimeScales reads timeScale again
					// and would otherwise recurse.
					istimeInitDone = true	;
					NormalizeAllTimeScales();
				}
				return _timeScale;
			}
			
			set {
				_timeScale = value;
			}
		}
		
		public static void FreezeAllTimeScales()
		{
			for(int i=0;i<256;i++)
				timeScale[i] = 0;
		}
		public static void NormalizeAllTimeScales()
		{
			for(int i=0;i<256;i++)
				timeScale[i] = 1;
		}
	}
}
