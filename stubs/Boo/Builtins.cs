// Stand-in for Boo.Lang.Builtins (Boo runtime): print.
using System;

namespace Boo.Lang
{
	public static class Builtins
	{
		public static void print(object o)
		{
			Console.WriteLine(o);
		}
	}
}
