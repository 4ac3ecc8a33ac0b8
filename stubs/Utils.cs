/*
 * Stand-in for the maker's utility assembly (DevExpress.Utils): DefaultBoolean and Guard.
 */
using System;

namespace DevExpress.Utils {
	public enum DefaultBoolean { True, False, Default }
	public static class Guard {
		public static void ArgumentNotNull(object value, string name) {
			if(value == null)
				throw new ArgumentNullException(name);
		}
	}
}
