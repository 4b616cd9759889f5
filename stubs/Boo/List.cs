// Stand-in for Boo.Lang.List<T> (Boo runtime): a generic list.
namespace Boo.Lang
{
	public class List<T> : System.Collections.Generic.List<T>
	{
	}
}
