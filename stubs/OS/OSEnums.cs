/*
 * Stand-in for the enums of Fendavel.MSystemHlp.OS in the maker's helper library, which no
 * registry serves: each holds only its zero value.
 */
namespace Fendavel.MSystemHlp.OS
{
	public enum SystemErrorCodes
	{
		ERROR_SUCCESS = 0
	}

	public enum ShareType
	{
		DiskDrive = 0
	}

	public enum AccessControlEntryPermissions
	{
		None = 0
	}
}
