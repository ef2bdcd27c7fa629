/*
 * Holds a host's firmware update state, its current and offered versions, and when they were last
 * read. CMIOB_IPMac merges it field by field from each scan and resets it in its DBInit.
 */
namespace Fendavel.MInfraIS2.Info 
{
    using System;
    using System.Runtime.Serialization;


    [Serializable]
    [DataContract]
    public sealed class IPMacUpdateInfo
    {
        public IPMacUpdateInfo()
        {
        }

        [DataMember(Order = 1)]
        public FWUpdateState FWUpdateState { get; set; }

        [DataMember(Order = 2)]
        public String FWUpdateDeviceActVersion { get; set; }

        [DataMember(Order = 3)]
        public String FWUpdateDeviceNewVersion { get; set; }

        [DataMember(Order = 4)]
        public DateTime LastRead { get; set; }


        
        public override string ToString()
        {
            // Format is "state;current;new"; null versions leave empty fields between the
            // separators.
            return this.FWUpdateState.ToString()
                + ";" + this.FWUpdateDeviceActVersion
                + ";" + this.FWUpdateDeviceNewVersion;
        }

        /// <summary>
        /// Merges the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="ChangesBitMask">The changes bit mask.</param>
        /// <returns>True, if changes was done, else false</returns>
        public Boolean Merge(IPMacUpdateInfo source, ref int ChangesBitMask)
        {
            // The result is true only when the local count ends above zero. That count is added to
            // the caller's counter once, at the end.
            Boolean rt = false;
            int l_changes = 0; // will be increment, if any change is detected

            this.FWUpdateState = CMIOB_BaseOb.Merge(this.FWUpdateState, source.FWUpdateState, ref l_changes);
            this.FWUpdateDeviceActVersion = CMIOB_BaseOb.Merge(this.FWUpdateDeviceActVersion, source.FWUpdateDeviceActVersion, ref l_changes);
            this.FWUpdateDeviceNewVersion = CMIOB_BaseOb.Merge(this.FWUpdateDeviceNewVersion, source.FWUpdateDeviceNewVersion, ref l_changes);
            this.LastRead = CMIOB_BaseOb.Merge(this.LastRead, source.LastRead, ref l_changes);


            if (l_changes > 0)
            {
                ChangesBitMask += l_changes;
                rt = true;
            }

            return rt;

        }

        /// <summary>
        /// Resets the info.
        /// </summary>
        public void DBInit()
        {
            // Restores the defaults: state None, empty version strings, and DateTime.MinValue for
            // LastRead. CMIOB_IPMac.DBInit calls this, so stored update info does not survive it.
            this.FWUpdateState = Info.FWUpdateState.None;
            this.FWUpdateDeviceActVersion = string.Empty;
            this.FWUpdateDeviceNewVersion = String.Empty;
            LastRead = DateTime.MinValue;
        }
    }
}
