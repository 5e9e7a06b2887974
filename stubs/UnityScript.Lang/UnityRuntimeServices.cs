// Stand-in for UnityScript's runtime services (UnityScript.Lang.UnityRuntimeServices): enumeration with
// write-back, value-type write-back, and late-bound calls that start coroutines as UnityScript does.
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// Walks a list by index, so that Update can write a changed value-type item back.
		class ListEnumerator : IEnumerator
		{
			readonly IList list;
			int i = -1;
			public ListEnumerator(IList list) { this.list = list; }
			public bool MoveNext() => ++i < list.Count;
			public object Current => list[i];
			public void Reset() => i = -1;
			public void Set(object value)
			{
				if (value != null && value.GetType().IsValueType && !list.IsReadOnly) list[i] = value;
			}
		}

		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj is IList list) return new ListEnumerator(list);
			if (obj is IEnumerable e) return e.GetEnumerator();
			return (IEnumerator)RuntimeServices.Invoke(obj, "GetEnumerator", new object[0]);
		}

		public static void Update(IEnumerator enumerator, object value) => (enumerator as ListEnumerator)?.Set(value);

		public abstract class ValueTypeChange
		{
			internal abstract bool Propagate();
		}

		// The value of target's member was changed; a value type is a copy, so it is written back.
		public class MemberValueTypeChange : ValueTypeChange
		{
			readonly object target, value;
			readonly string member;
			public MemberValueTypeChange(object target, string member, object value) { this.target = target; this.member = member; this.value = value; }
			internal override bool Propagate()
			{
				if (value == null || !value.GetType().IsValueType) return false;
				RuntimeServices.SetProperty(target, member, value);
				return true;
			}
		}

		// Changes run from the innermost container outwards and stop at the first reference type.
		public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
		{
			foreach (ValueTypeChange c in changes)
				if (!c.Propagate()) break;
		}

		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			object r = RuntimeServices.HasMethod(target, name)
				? RuntimeServices.Invoke(target, name, args)
				: RuntimeServices.InvokeStatic(scriptBaseType, name, args);
			return r is IEnumerator e && target is MonoBehaviour mb ? mb.StartCoroutine_Auto(e) : r;
		}
	}
}
