/*
 * Describes one mapped network drive as a serializable data contract: identity, share name, type,
 * file system, label, serial number, and size and free space both as text and as byte counts.
 * DBEqual identifies a drive by DeviceID alone. Merge copies every differing field from a newer
 * reading, counts the copied fields and sets Mapped_Drives_changed when the count is above zero.
 * The drive list calls these two in that order for each stored drive.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;

namespace Fendavel.MInfraIS2.Info
{
	/// <summary> Defines the <see cref="Local_Mapped_Drive" /> </summary>
	[Serializable]
	[DataContract]
	public sealed class Local_Mapped_Drive : IDBHelper<Local_Mapped_Drive>
	{
		/// <summary> Initializes a new instance of the <see cref="Local_Mapped_Drive" /> class. </summary>
		public Local_Mapped_Drive()
		{
			// Strings start empty rather than null so the Equals calls in Merge have a receiver;
			// Name is not set here and stays null.
			DeviceID = string.Empty;
			Description = string.Empty;
			DriveType = LogicalDiskInfo_DiskType.Network_Drive;
			Providername = string.Empty;
			FileSystem = string.Empty;
			VolumeSerialNumber = string.Empty;
			Size = "an.mhhhh";
			FreeSpace = "an.mhhhh";
			FreeSpaceBytes = 0;
			SizeBytes = 0;
			Mapped_Drives_changed = false;
			VolumeName = string.Empty;
		}

		/// <summary> Gets or sets the DeviceID </summary>
		[DataMember(Order = 1)]
		public string DeviceID { get; set; }

		/// <summary> Gets or sets the Providername </summary>
		[DataMember(Order = 2)]
		public string Providername { get; set; }

		/// <summary> Gets or sets the DriveType </summary>
		[DataMember(Order = 3)]
		public LogicalDiskInfo_DiskType DriveType { get; set; }

		/// <summary> Gets or sets the Description </summary>
		[DataMember(Order = 4)]
		public string Description { get; set; }

		/// <summary> Gets or sets the FileSystem </summary>
		[DataMember(Order = 5)]
		public string FileSystem { get; set; }

		/// <summary> Gets or sets the VolumeSerialNumber </summary>
		[DataMember(Order = 6)]
		public string VolumeSerialNumber { get; set; }

		/// <summary> Gets or sets the Name </summary>
		[DataMember(Order = 7)]
		public string Name { get; set; }

		/// <summary> Gets or sets the Size </summary>
		[DataMember(Order = 8)]
		public string Size { get; set; }

		/// <summary> Gets or sets the FreeSpace </summary>
		[DataMember(Order = 9)]
		public string FreeSpace { get; set; }

		/// <summary> Gets or sets the FreeSpaceBytes </summary>
		[DataMember(Order = 10)]
		public ulong FreeSpaceBytes { get; set; }

		/// <summary> Gets or sets the SizeBytes </summary>
		[DataMember(Order = 11)]
		public ulong SizeBytes { get; set; }

		/// <summary> Gets or sets a value indicating whether Mapped_Drives_changed </summary>
		[DataMember(Order = 12)]
		public bool Mapped_Drives_changed { get; set; }

		/// <summary> Gets or sets the VolumeName </summary>
		[DataMember(Order = 13)]
		public string VolumeName { get; set; }

		/// <summary> The ToString </summary>
		/// <returns>The <see cref="string" /></returns>
		public override string ToString()
		{
			// Only DeviceID is followed by a line break; the other labelled values are appended
			// one after another on the same line.
			var builder = new StringBuilder();
			builder.Append("Laufwerksbuchstabe: " + DeviceID);
			builder.Append(Environment.NewLine);
			builder.Append("Bezeichnung: " + Description);
			builder.Append("Größe: " + Size);
			builder.Append("Freier Speicher: " + FreeSpace);
			builder.Append("Typ: " + DriveType.ToString());
			builder.Append("Freigabename: " + Providername);
			builder.Append("Label: " + VolumeName);
			builder.Append("Serial Number: " + VolumeSerialNumber);

			return builder.ToString();
		}

		/// <summary> The DBEqual </summary>
		/// <param name="source">The source<see cref="Local_Mapped_Drive" /></param>
		/// <returns>The <see cref="bool" /></returns>
		public bool DBEqual(Local_Mapped_Drive source)
		{
			// Two null DeviceIDs count as equal, and one null against a set value counts as
			// unequal; otherwise the comparison is ordinal and case-sensitive, so the same drive
			// letter in a different case does not match.
			if (DeviceID == null && source.DeviceID == null)
				return true;
			if (DeviceID != null && source.DeviceID == null)
				return false;
			if (DeviceID == null && source.DeviceID != null)
				return false;
			return DeviceID.Equals(source.DeviceID);
		}

		/// <summary> The Merge </summary>
		/// <param name="locLMapped_Drive">The locLMapped_Drive<see cref="Local_Mapped_Drive" /></param>
		/// <returns>The <see cref="int" /></returns>
		public int Merge(Local_Mapped_Drive locLMapped_Drive)
		{
			// retval counts the copied fields, one per differing field, and Name is neither
			// compared nor copied; example: a newer reading that differs only in FreeSpace and
			// FreeSpaceBytes makes Merge return 2.
			int retval = 0;

			// The == and != operators on strings compare by value and accept nulls on either side,
			// unlike the Equals calls below, which need this instance's field to be non-null.
			if (DeviceID != locLMapped_Drive.DeviceID)
			{
				DeviceID = locLMapped_Drive.DeviceID;
				retval++;
			}
			if (Description != locLMapped_Drive.Description)
			{
				Description = locLMapped_Drive.Description;
				retval++;
			}
			if (!Size.Equals(locLMapped_Drive.Size))
			{
				Size = locLMapped_Drive.Size;
				retval++;
			}
			if (!DriveType.Equals(locLMapped_Drive.DriveType))
			{
				DriveType = locLMapped_Drive.DriveType;
				retval++;
			}
			if (!FreeSpace.Equals(locLMapped_Drive.FreeSpace))
			{
				FreeSpace = locLMapped_Drive.FreeSpace;
				retval++;
			}
			if (!Providername.Equals(locLMapped_Drive.Providername))
			{
				Providername = locLMapped_Drive.Providername;
				retval++;
			}
			if (VolumeName != locLMapped_Drive.VolumeName)
			{
				VolumeName = locLMapped_Drive.VolumeName;
				retval++;
			}

			if (!VolumeSerialNumber.Equals(locLMapped_Drive.VolumeSerialNumber))
			{
				VolumeSerialNumber = locLMapped_Drive.VolumeSerialNumber;
				retval++;
			}
			if (!FileSystem.Equals(locLMapped_Drive.FileSystem))
			{
				FileSystem = locLMapped_Drive.FileSystem;
				retval++;
			}

			// Byte counts are compared alongside the text sizes, so a change in each form is
			// counted separately.
			if (SizeBytes != locLMapped_Drive.SizeBytes)
			{
				SizeBytes = locLMapped_Drive.SizeBytes;
				retval++;
			}
			if (FreeSpaceBytes != locLMapped_Drive.FreeSpaceBytes)
			{
				FreeSpaceBytes = locLMapped_Drive.FreeSpaceBytes;
				retval++;
			}

			// The flag is only ever raised here; a merge that finds no differences leaves an
			// earlier true value in place.
			if (retval != 0)
				Mapped_Drives_changed = true;

			return retval;
		}
	}
}
