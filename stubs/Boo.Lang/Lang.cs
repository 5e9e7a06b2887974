// Stand-in for Boo's runtime library (Boo.Lang): the hash and attributes the compiled scripts use.
using System;
using System.Collections;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("UnityScript.Lang")]

namespace Boo.Lang
{
	public class Hash : Hashtable { }

	[AttributeUsage(AttributeTargets.All)]
	public class DuckTypedAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public class ExtensionAttribute : Attribute { }
}
