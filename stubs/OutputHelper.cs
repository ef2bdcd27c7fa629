/*
 * Stand-in for Fendavel.MSystemHlp.OutputHelper of the maker's helper library, which no registry
 * serves: writes a line to System.Diagnostics.Trace.
 */
using System.Diagnostics;

namespace Fendavel.MSystemHlp
{
	public static class OutputHelper
	{
		public static void WriteLine (string text)
		{
			Trace.WriteLine (text);
		}
	}
}
