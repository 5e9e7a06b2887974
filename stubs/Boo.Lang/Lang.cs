// Stand-in for Boo's runtime library (Boo.Lang): the hash and attributes the compiled scripts use.
using System;
using System.Collections;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("UnityScript.Lang")]

namespace Boo.Lang
{
	// String keys hash the same in every run (.NET's own string hash changes per process), so the order of a walk repeats.
	public class Hash : Hashtable
	{
		public Hash() : base(new SameEveryRun()) { }

		class SameEveryRun : IEqualityComparer
		{
			public new bool Equals(object a, object b) => object.Equals(a, b);

			public int GetHashCode(object o)
			{
				if (!(o is string s)) return o.GetHashCode();
				int h = 17;
				foreach (char c in s) h = h * 31 + c;
				return h;
			}
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	public class DuckTypedAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public class ExtensionAttribute : Attribute { }
}
