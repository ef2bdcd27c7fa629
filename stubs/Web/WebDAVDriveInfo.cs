/*
 * Stand-in for Fendavel.MSystemHlp.Web.WebDAVDriveInfo of the maker's helper library, which no
 * registry serves: the contract only passes it through.
 */
using System.Runtime.Serialization;

namespace Fendavel.MSystemHlp.Web
{
	[DataContract]
	public sealed class WebDAVDriveInfo
	{
	}
}
