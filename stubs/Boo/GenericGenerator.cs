// Stand-in for Boo.Lang.GenericGenerator<T> and GenericGeneratorEnumerator<T> (Boo runtime): the bases of
// compiled Boo generators.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;

		public T Current
		{
			get { return _current; }
		}

		object IEnumerator.Current
		{
			get { return _current; }
		}

		// A generator whose body was not compiled in has no steps.
		public virtual bool MoveNext()
		{
			return false;
		}

		public virtual void Reset()
		{
			throw new NotSupportedException();
		}

		public virtual void Dispose()
		{
		}
	}
}
