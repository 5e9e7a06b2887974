// Stand-in for UnityScript's dynamic array (UnityScript.Lang.Array): a growable list of objects.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		public Array() { }

		public Array(ICollection items) : base(items) { }

		public int length => Count;

		public int push(object item) => Add(item) + 1;

		public new Array Reverse()
		{
			base.Reverse();
			return this;
		}

		public void sort() => Sort();

		// A new array: these items, then each argument's items when it is a collection, or the argument itself.
		public Array concat(params object[] items)
		{
			Array a = new Array();
			a.AddRange(this);
			foreach (object o in items)
				if (o is ICollection c) a.AddRange(c); else a.Add(o);
			return a;
		}
	}
}
