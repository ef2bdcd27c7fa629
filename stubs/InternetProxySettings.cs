/*
 * Stand-in for Fendavel.MSystemHlp.InternetProxySettings of the maker's helper library, which no
 * registry serves: the proxy flags a client hands to the service.
 */
using System.Runtime.Serialization;

namespace Fendavel.MSystemHlp
{
	[DataContract]
	public sealed class InternetProxySettings
	{
		[DataMember (Order = 1)]
		public int Flags { get; set; }
	}
}
