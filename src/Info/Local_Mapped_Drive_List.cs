/*
 * Holds one user's set of mapped drives as a serializable data contract and updates it from a
 * freshly gathered list. Merging matches drives by DeviceID through Local_Mapped_Drive.DBEqual and
 * lets each matched drive update itself with its Merge. It then drops stored drives that are
 * missing from the fresh list, appends new ones and returns whether anything changed.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Fendavel.MInfraIS2.Info
{
	/// <summary> Defines the <see cref="Local_Mapped_Drive_List" /> </summary>
	[Serializable]
	[DataContract]
	public sealed class Local_Mapped_Drive_List
	{
		/// <summary> Initializes a new instance of the <see cref="Local_Mapped_Drive_List" /> class. </summary>
		public Local_Mapped_Drive_List()
		{
			LocalDrives = null;
		}

		/// <summary> Gets or sets the LocalDrives </summary>
		[DataMember(Order = 1)]
		public Local_Mapped_Drive[] LocalDrives { get; set; }

		/// <summary> The ToString </summary>
		/// <returns>The <see cref="string" /></returns>
		public override string ToString()
		{
			if (LocalDrives != null)
				return "CMIOB_Local_Mapped_Drive_List" + LocalDrives.Length.ToString() + "V1";
			return "Leer";
		}

		/// <summary>
		/// The merge_Mapped_Drive_Lists
		/// </summary>
		/// <param name="source">The source<see cref="Local_Mapped_Drive_List"/></param>
		/// <returns>The <see cref="bool"/></returns>
		public bool merge_Mapped_Drive_Lists(Local_Mapped_Drive_List source)
		{
			bool retval = false;
			if (LocalDrives != null && source != null)
			{
				// A source object whose array is null clears the stored list, and this counts as a
				// change.
				if (source.LocalDrives == null)
				{
					LocalDrives = source.LocalDrives;
					retval = true;
				}
				else
				{
					var ldnames = new List<string>();
					var changes = false;
					int nr = 0;

					// The first pass updates matched drives in place and remembers the DeviceIDs
					// of stored drives that the source no longer reports.
					foreach (var it in LocalDrives)
					{
						var found = false;
						foreach (var it2 in source.LocalDrives)
						{
							if (it.DBEqual(it2))
							{
								nr = it.Merge(it2);
								if (nr != 0)
									changes = true;

								found = true;
								break;
							}
						}
						if (!found)
							ldnames.Add(it.DeviceID);
					}
					retval = changes;

					// The second pass keeps the updated stored drives except those remembered
					// names, and the third pass appends source drives with an unknown DeviceID;
					// example: stored C:,D: and source D:,E: give D:,E: and true.
					var temp = new List<Local_Mapped_Drive>();
					foreach (var it in LocalDrives)
					{
						var dfound = false;
						foreach (var itname in ldnames)
						{
							if (it.DeviceID.Equals(itname))
							{
								dfound = true;
								retval = true;
							}
						}
						if (dfound == false)
							temp.Add(it);
					}

					foreach (var it in source.LocalDrives)
					{
						var found = false;
						foreach (var it2 in LocalDrives)
						{
							if (it.DeviceID.Equals(it2.DeviceID))
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							temp.Add(it);
							retval = true;
						}
					}
					LocalDrives = temp.ToArray();
				}
			}
			else
			{
				if (source == null)
				{
					if (LocalDrives != null)
					{
						LocalDrives = null;
						retval = true;
					}
				}
				else if (LocalDrives == null && source.LocalDrives != null)
				{
					LocalDrives = source.LocalDrives;
					retval = true;
				}
			}
			return retval;
		}
	}
}
