/*
 * Static shorthand for term lookups; the shorter overloads pass FixForRTL false and a max line
 * length of 0, and every overload ends in LocalizationManager.GetTermTranslation.
 */
using UnityEngine;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get (string Term)
		{
			return Get (Term, false);
		}
		
		public static string Get (string Term, bool FixForRTL)
		{
			return Get (Term, FixForRTL, 0);
		}
		
		public static string Get (string Term, bool FixForRTL, int maxLineLengthForRTL)
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL);
		}
	}
}
