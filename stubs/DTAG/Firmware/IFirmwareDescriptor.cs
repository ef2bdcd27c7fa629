/*
 * Stand-in for Fendavel.MSystemHlp.DTAG.Firmware.IFirmwareDescriptor of the maker's helper
 * library, which no registry serves: what a device tells of its firmware.
 */
namespace Fendavel.MSystemHlp.DTAG.Firmware
{
	public interface IFirmwareDescriptor
	{
		string ProductClass { get; }
		string ModelName { get; }
		string FirmwareVersion { get; }
	}
}
