// Stand-in for the runtime helpers that scripts compiled from UnityScript and Boo call
// (Boo.Lang.Runtime.RuntimeServices), and the UnityScript.Lang namespace they import.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Boo's truth: null and false are false, a number is true unless zero, anything else true.
		public static bool ToBool(object o) => o switch
		{
			null => false,
			bool b => b,
			IConvertible c when !(o is string) => c.ToDouble(null) != 0,
			_ => true,
		};

		// Numbers compare by value whatever their types.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null) return lhs == rhs;
			if (lhs is IConvertible a && rhs is IConvertible b && !(lhs is string) && !(rhs is string))
				return a.ToDouble(null) == b.ToDouble(null);
			return lhs.Equals(rhs);
		}

		public static string op_Addition(string lhs, string rhs) => lhs + rhs;
	}
}

namespace UnityScript.Lang
{
	public static class Extensions { }
}
