// Stand-in for Boo.Lang.Runtime.RuntimeServices (Boo runtime): the helpers that compiled UnityScript calls for
// string addition, equality, coercion, unboxing and array concatenation.
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static Array AddArrays(Type resultingElementType, Array lhs, Array rhs)
		{
			Array result = Array.CreateInstance(resultingElementType, lhs.Length + rhs.Length);
			Array.Copy(lhs, 0, result, 0, lhs.Length);
			Array.Copy(rhs, 0, result, lhs.Length, rhs.Length);
			return result;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
				return true;
			// a destroyed UnityEngine.Object equals null
			if (lhs == null)
				return rhs is UnityEngine.Object o ? o == null : rhs.Equals(null);
			if (rhs == null)
				return lhs is UnityEngine.Object o ? o == null : lhs.Equals(null);
			if (IsNumeric(lhs) && IsNumeric(rhs))
			{
				if (lhs is decimal || rhs is decimal)
					return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}
			if (lhs is Array la && rhs is Array ra)
			{
				if (la.Length != ra.Length)
					return false;
				for (int i = 0; i < la.Length; i++)
					if (!EqualityOperator(la.GetValue(i), ra.GetValue(i)))
						return false;
				return true;
			}
			return lhs.Equals(rhs) || rhs.Equals(lhs);
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			if (toType.IsEnum && IsNumeric(value))
				return Enum.ToObject(toType, value);
			if (IsNumeric(value) && (toType.IsPrimitive || toType == typeof(decimal)))
				return Convert.ChangeType(value, toType);
			MethodInfo op = FindConversion(value.GetType(), toType);
			return op != null ? op.Invoke(null, new object[] { value }) : value;
		}

		public static bool ToBool(object value)
		{
			if (value == null)
				return false;
			if (value is bool b)
				return b;
			if (value is string s)
				return s.Length != 0;
			if (IsNumeric(value))
				return Convert.ToDouble(value) != 0;
			MethodInfo op = FindConversion(value.GetType(), typeof(bool));
			return op == null || (bool)op.Invoke(null, new object[] { value });
		}

		public static bool UnboxBoolean(object value)
		{
			return value is bool b ? b : Convert.ToBoolean(value);
		}

		public static float UnboxSingle(object value)
		{
			return value is float f ? f : Convert.ToSingle(value);
		}

		static bool IsNumeric(object o)
		{
			switch (Type.GetTypeCode(o.GetType()))
			{
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: case TypeCode.Char:
					return !o.GetType().IsEnum;
			}
			return false;
		}

		// a user-defined implicit or explicit conversion from the value's type (or a base) to toType
		static MethodInfo FindConversion(Type from, Type toType)
		{
			foreach (Type t in new[] { from, toType })
				for (Type c = t; c != null; c = c.BaseType)
					foreach (MethodInfo m in c.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
						if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType)
						{
							ParameterInfo[] p = m.GetParameters();
							if (p.Length == 1 && p[0].ParameterType.IsAssignableFrom(from))
								return m;
						}
			return null;
		}
	}
}
