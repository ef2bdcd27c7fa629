/*
 * Stand-in for Fendavel.MSystemHlp.MACAddress of the maker's helper library, which no registry
 * serves. It keeps the address bytes as its one data member and hands parsing and text to
 * System.Net.NetworkInformation.PhysicalAddress.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace Fendavel.MSystemHlp
{
	[DataContract]
	public sealed class MACAddress
	{
		public static readonly MACAddress Null = new MACAddress ("00-00-00-00-00-00");

		[DataMember (Order = 1)]
		private byte[] address;

		public MACAddress (string mac)
		{
			address = PhysicalAddress.Parse (mac).GetAddressBytes ();
		}

		public bool IsNull ()
		{
			return address.All (b => b == 0);
		}

		public override string ToString ()
		{
			return new PhysicalAddress (address).ToString ();
		}
	}
}
