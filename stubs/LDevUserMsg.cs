/*
 * Stand-in for Fendavel.MSystemHlp.LDevUserMsg of the maker's helper library, which no registry
 * serves. The library's texts are hidden behind numbers; this stand-in decodes none of them and
 * answers a marker made of the number, such as [1c9].
 */
namespace Fendavel.MSystemHlp
{
	public static class LDevUserMsg
	{
		public static string z (object owner, int id)
		{
			return "[" + id.ToString ("x") + "]";
		}
	}
}
