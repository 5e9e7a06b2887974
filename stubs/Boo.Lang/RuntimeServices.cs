// Stand-in for Boo's runtime services (Boo.Lang.Runtime.RuntimeServices): the late-bound operations of
// duck-typed script code, done by reflection on the runtime types of the values.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		const BindingFlags Statics = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

		static TypeCode Code(Type t) => t.IsEnum ? TypeCode.Empty : Type.GetTypeCode(t);
		static bool IsNumType(Type t) => Code(t) is >= TypeCode.SByte and <= TypeCode.Decimal;
		static bool IsNum(object o) => o != null && IsNumType(o.GetType());

		// Numbers and enums to a number or enum type; reals go to integers by truncation.
		static object Number(object v, Type to)
		{
			if (to.IsEnum) return Enum.ToObject(to, Convert.ToInt64(v));
			if (Code(v.GetType()) >= TypeCode.Single && Code(to) < TypeCode.Single) v = Math.Truncate(Convert.ToDouble(v));
			return Convert.ChangeType(v, to);
		}

		// Reflection look-ups are cached per type and name: scripts make these calls every frame.
		static readonly ConcurrentDictionary<(Type, Type), MethodInfo> conversions = new();
		static readonly ConcurrentDictionary<(Type, string), MemberInfo> members = new();
		static readonly ConcurrentDictionary<(Type, string, BindingFlags), MethodInfo[]> methods = new();

		static MethodInfo Conversion(Type from, Type to) => conversions.GetOrAdd((from, to), k => FindConversion(k.Item1, k.Item2));

		static MethodInfo FindConversion(Type from, Type to) =>
			from.GetMethods(Statics).Concat(to.GetMethods(Statics)).FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit")
				&& to.IsAssignableFrom(m.ReturnType) && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if ((IsNum(value) || value is Enum) && (IsNumType(toType) || toType.IsEnum)) return Number(value, toType);
			MethodInfo op = Conversion(value.GetType(), toType);
			if (op == null) throw new InvalidCastException($"Cannot convert {value.GetType()} to {toType}.");
			return op.Invoke(null, new[] { value });
		}

		public static bool ToBool(object o)
		{
			if (o == null) return false;
			if (o is bool b) return b;
			if (IsNum(o) || o is Enum) return Convert.ToDouble(o) != 0;
			MethodInfo op = Conversion(o.GetType(), typeof(bool));
			return op == null || (bool)op.Invoke(null, new[] { o });
		}

		public static int UnboxInt32(object o) => (int)Number(o, typeof(int));
		public static float UnboxSingle(object o) => (float)Number(o, typeof(float));
		public static int NormalizeArrayIndex(System.Array a, int index) => index < 0 ? index + a.Length : index;

		// The most derived field or non-indexed property of that name.
		static MemberInfo Member(Type t, string name) => members.GetOrAdd((t, name), k => FindMember(k.Item1, k.Item2));

		static MemberInfo FindMember(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
				foreach (MemberInfo m in t.GetMember(name, MemberTypes.Field | MemberTypes.Property, All | BindingFlags.DeclaredOnly))
					if (m is FieldInfo || ((PropertyInfo)m).GetIndexParameters().Length == 0) return m;
			return null;
		}

		public static object GetProperty(object target, string name)
		{
			if (name == "length" && target is System.Array a) return a.Length;
			switch (Member(target.GetType(), name))
			{
				case PropertyInfo p: return p.GetValue(target, BindingFlags.DoNotWrapExceptions, null, null, null);
				case FieldInfo f: return f.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		public static object SetProperty(object target, string name, object value)
		{
			switch (Member(target.GetType(), name))
			{
				case PropertyInfo p: p.SetValue(target, Coerce(value, p.PropertyType), BindingFlags.DoNotWrapExceptions, null, null, null); return value;
				case FieldInfo f: f.SetValue(target, Coerce(value, f.FieldType)); return value;
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		public static object GetSlice(object target, string name, object[] args)
		{
			if (!string.IsNullOrEmpty(name)) target = GetProperty(target, name);
			if (target is System.Array a)
				return a.GetValue(args.Select((x, k) => { int i = UnboxInt32(x); return i < 0 ? i + a.GetLength(k) : i; }).ToArray());
			var getters = target.GetType().GetProperties(All).Where(p => p.GetIndexParameters().Length > 0 && p.GetMethod != null).Select(p => p.GetMethod);
			return Call(target, getters, args, "indexer");
		}

		// How well an argument fits a parameter: -1 not at all, higher is closer.
		static int Score(Type p, object a)
		{
			if (a == null) return p.IsValueType ? -1 : 3;
			Type t = a.GetType();
			if (t == p) return 5;
			if (p.IsAssignableFrom(t)) return p == typeof(object) ? 3 : 4;
			if (IsNumType(t) && IsNumType(p)) return 2;
			return Conversion(t, p) != null ? 1 : -1;
		}

		static MethodInfo Best(IEnumerable<MethodInfo> methods, object[] args)
		{
			MethodInfo best = null;
			int bestScore = -1;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.IsGenericMethodDefinition || ps.Length < args.Length) continue;
				int s = 0;
				for (int i = 0; i < ps.Length && s >= 0; i++)
				{
					int k = i < args.Length ? Score(ps[i].ParameterType, args[i]) : ps[i].IsOptional ? 0 : -1;
					s = k < 0 ? -1 : s + k;
				}
				if (s > bestScore || s >= 0 && s == bestScore && m.DeclaringType.IsSubclassOf(best.DeclaringType)) { best = m; bestScore = s; }
			}
			return best;
		}

		static object Run(MethodInfo m, object target, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] a = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++) a[i] = i < args.Length ? Coerce(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
			return m.Invoke(m.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, a, null);
		}

		static object Call(object target, IEnumerable<MethodInfo> methods, object[] args, string name) =>
			Run(Best(methods, args) ?? throw new MissingMethodException(target?.GetType().FullName ?? "static", name), target, args);

		static MethodInfo[] Methods(Type t, string name, BindingFlags flags = All) =>
			methods.GetOrAdd((t, name, flags), k => k.Item1.GetMethods(k.Item3).Where(m => m.Name == k.Item2).ToArray());

		internal static bool HasMethod(object target, string name) => Methods(target.GetType(), name).Any();

		internal static object InvokeStatic(Type type, string name, object[] args) => Call(null, Methods(type, name, Statics), args, name);

		public static object Invoke(object target, string name, object[] args) => Call(target, Methods(target.GetType(), name), args, name);

		// A delegate (or anything with an Invoke method) called with the given arguments.
		public static object InvokeCallable(object target, object[] args) => Invoke(target, "Invoke", args);

		static IEnumerable<MethodInfo> Operators(string op, object l, object r) =>
			new[] { l, r }.Where(x => x != null).SelectMany(x => Methods(x.GetType(), op, Statics));

		public static object InvokeBinaryOperator(string op, object l, object r)
		{
			if (IsNum(l) && IsNum(r))
			{
				double a = Convert.ToDouble(l), b = Convert.ToDouble(r);
				object res = op switch
				{
					"op_Addition" => a + b, "op_Subtraction" => a - b, "op_Multiply" => a * b, "op_Division" => a / b, "op_Modulus" => a % b,
					"op_LessThan" => a < b, "op_GreaterThan" => a > b, "op_LessThanOrEqual" => a <= b, "op_GreaterThanOrEqual" => a >= b,
					"op_Equality" => a == b, "op_Inequality" => a != b,
					_ => throw new NotSupportedException(op)
				};
				Type rt = Code(l.GetType()) >= Code(r.GetType()) ? l.GetType() : r.GetType();
				return res is double d ? Number(d, Code(rt) < TypeCode.Int32 ? typeof(int) : rt) : res;
			}
			if (op == "op_Addition" && (l is string || r is string)) return string.Concat(l, r);
			return Call(null, Operators(op, l, r), new[] { l, r }, op);
		}

		public static bool EqualityOperator(object l, object r)
		{
			if (l == r) return true;
			if (IsNum(l) && IsNum(r)) return Convert.ToDouble(l) == Convert.ToDouble(r);
			object[] args = { l, r };
			MethodInfo m = Best(Operators("op_Equality", l, r), args);
			return m != null ? (bool)Run(m, null, args) : l != null && l.Equals(r);
		}

		public static string op_Addition(string lhs, string rhs) => lhs + rhs;
	}
}
