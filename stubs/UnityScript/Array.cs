// Stand-in for UnityScript.Lang.Array (UnityScript runtime): the JavaScript-style dynamic array.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public Array()
		{
		}

		public Array(params object[] items)
		{
			InnerList.AddRange(items);
		}

		public static implicit operator Array(System.Array a)
		{
			if (a == null)
				return null;
			Array r = new Array();
			foreach (object o in a)
				r.Add(o);
			return r;
		}

		public int length
		{
			get { return Count; }
		}

		public object this[int index]
		{
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		public int Add(object value)
		{
			return InnerList.Add(value);
		}

		public void Remove(object obj)
		{
			InnerList.Remove(obj);
		}

		public Array Reverse()
		{
			InnerList.Reverse();
			return this;
		}

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, Count);
			for (int i = 0; i < Count; i++)
				result.SetValue(Boo.Lang.Runtime.RuntimeServices.Coerce(InnerList[i], type), i);
			return result;
		}
	}
}
