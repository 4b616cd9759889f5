// Stand-in for UnityScript.Lang.UnityRuntimeServices (UnityScript runtime): for-in loops over lists, arrays,
// Transforms (their children) and other enumerables, writing the loop variable back into a list; type of a value.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj is IList list)
				return new ListUpdateableEnumerator(list);
			if (obj is IEnumerable e)
				return e.GetEnumerator();
			if (obj is IEnumerator r)
				return r;
			throw obj == null ? new NullReferenceException() : new ArgumentException("Cannot enumerate " + obj.GetType());
		}

		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListUpdateableEnumerator u)
				u.Update(newValue);
		}

		public static Type GetTypeOf(object o)
		{
			return o == null ? null : o.GetType();
		}

		sealed class ListUpdateableEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;

			public ListUpdateableEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current
			{
				get { return list[index]; }
			}

			public bool MoveNext()
			{
				return ++index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Update(object newValue)
			{
				if (!Equals(list[index], newValue))
					list[index] = newValue;
			}
		}
	}
}
