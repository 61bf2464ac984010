/*
 * Reverses a string by reversing the order of its chars.
 */
using System;

namespace StalkerLib {
	internal static class StringHelper {
		public static string ReverseString(string s) {
			char[] charArray = s.ToCharArray();
			Array.Reverse(charArray);
			return new string(charArray);
		}
	}
}
