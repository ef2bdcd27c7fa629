/*
 * Records the last observed state of one network adapter: its identifier, visibility, last-seen
 * time, gateway MAC, initial-detection flag, and its own IP, subnet and MAC. DBEqual matches two
 * records by identifier alone. Merge then passes each other field through CMIOB_BaseOb.Merge and
 * gathers a change mask the caller can test against zero. ToString and ToFullString produce short
 * and longer one-line summaries that use Spanish status words.
 */
using System;
using System.Linq;
using System.Text;

using System.Runtime.Serialization;

namespace Fendavel.MInfraIS2.Info
{
    #region Adapter_Ref

    [DataContract]
    [Serializable]
    public sealed class Adapter_Ref : IDBHelper<Adapter_Ref>
    {
        /// <summary>
        /// Sets every field. The identifier set here is the only value DBEqual compares.
        /// </summary>
        public Adapter_Ref(string adapterID, DateTime dateTime, Visibility visibility,
            string gatewayMacAddress,
            bool wasInitialDetectProcessed,
            string macAddressAdapter, string iPAdapter, string subnetAdapter)
        {
            DeviceIDAdapterLastSeen_Ref = adapterID;
            LastSeenDateTime = dateTime;
            IPMacVisibilityOnAdapter = visibility;
            GatewayMacAddressLastSeen_Ref = gatewayMacAddress;
            WasInitialDetectProcessed = wasInitialDetectProcessed;
            MacAddressAdapterLastSeen_Ref = macAddressAdapter;
            IPAdapterLastSeen_Ref = iPAdapter;
            SubnetAdapterLastSeen_Ref = subnetAdapter;
        }

        /// <summary>
        /// Only the identifier is set, to empty. The other strings stay null, LastSeenDateTime
        /// stays DateTime.MinValue and visibility holds default(Visibility).
        /// </summary>
        public Adapter_Ref()
        {
            DeviceIDAdapterLastSeen_Ref = string.Empty;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// Properties
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        [DataMember(Order = 1)]
        public string DeviceIDAdapterLastSeen_Ref
        {
            get;
            set;
        }

        [DataMember(Order = 2)]
        public Visibility IPMacVisibilityOnAdapter
        {
            get;
            set;
        }

        [DataMember(Order = 3)]
        public DateTime LastSeenDateTime
        {
            get;
            set;
        }

        [DataMember(Order = 4)]
        public string GatewayMacAddressLastSeen_Ref
        {
            get;
            set;
        }

        /// <summary>
        /// Shown as "Iniciado" or "Pendiente" by ToString, and as "inicializado" or the pending
        /// phrase by ToFullString.
        /// </summary>
        [DataMember(Order = 5)]
        public bool WasInitialDetectProcessed
        {
            get;
            set;
        }

        [DataMember(Order = 6)]
        public string MacAddressAdapterLastSeen_Ref
        {
            get;
            set;
        }

        [DataMember(Order = 7)]
        public string IPAdapterLastSeen_Ref
        {
            get;
            set;
        }

        [DataMember(Order = 8)]
        public string SubnetAdapterLastSeen_Ref
        {
            get;
            set;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// Functions
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append(DeviceIDAdapterLastSeen_Ref);
            sb.Append(": ");
            sb.Append(IPMacVisibilityOnAdapter.ToString());
            sb.Append("; ");
            // A timestamp from today prints as a short time, and any other prints as a short date.
            if (DateTime.Today == LastSeenDateTime.Date)
                sb.Append(LastSeenDateTime.ToShortTimeString());
            else
                sb.Append(LastSeenDateTime.ToShortDateString());
            sb.Append("; GW-Mac: ");
            sb.Append(GatewayMacAddressLastSeen_Ref);
            // No separator follows the status word, so the IP is appended right after its trailing
            // space.
            sb.Append(WasInitialDetectProcessed ?
                "; Iniciado " : "; Pendiente ");

            // A null IP, subnet or MAC appends nothing; for example, all three null give just
            // "//".
            sb.Append(IPAdapterLastSeen_Ref);
            sb.Append("/");
            sb.Append(SubnetAdapterLastSeen_Ref);
            sb.Append("/");
            sb.Append(MacAddressAdapterLastSeen_Ref);

            return sb.ToString();
        }

        /// <summary>
        /// The longer form starts with an "ID: " prefix and uses longer Spanish status phrases than
        /// ToString.
        /// </summary>
        public string ToFullString()
        {
            var sb = new StringBuilder("ID: ");

            sb.Append(DeviceIDAdapterLastSeen_Ref);
            sb.Append("; ");
            sb.Append(IPMacVisibilityOnAdapter.ToString());
            sb.Append("; ");
            if (DateTime.Today == LastSeenDateTime.Date)
                sb.Append(LastSeenDateTime.ToShortTimeString());
            else
                sb.Append(LastSeenDateTime.ToShortDateString());
            sb.Append("; GW-Mac: ");
            sb.Append(GatewayMacAddressLastSeen_Ref);
            sb.Append(", ");
            // The pending phrase carries its own ", " before the IP, while "inicializado" is
            // followed directly by the IP.
            sb.Append(WasInitialDetectProcessed ?
                "inicializado" : "pendiente de detección inicial, ");

            sb.Append(IPAdapterLastSeen_Ref);
            sb.Append("/");
            sb.Append(SubnetAdapterLastSeen_Ref);
            sb.Append("/");
            sb.Append(MacAddressAdapterLastSeen_Ref);

            return sb.ToString();
        }

        /// <summary>
        /// Equality is by identifier only, ignoring every other field. A null source is never
        /// equal, and two null identifiers count as equal. Example: two records with the same ID
        /// but different IPs are equal.
        /// </summary>
        public bool DBEqual(Adapter_Ref source)
        {
            if (source == null)
                return false;

            if (this.DeviceIDAdapterLastSeen_Ref == null && source.DeviceIDAdapterLastSeen_Ref == null)
                return true;
            if (this.DeviceIDAdapterLastSeen_Ref != null && source.DeviceIDAdapterLastSeen_Ref == null)
                return false;
            if (this.DeviceIDAdapterLastSeen_Ref == null && source.DeviceIDAdapterLastSeen_Ref != null)
                return false;

            // With both identifiers non-null, string == compares them ordinally and
            // case-sensitively.
            return this.DeviceIDAdapterLastSeen_Ref == source.DeviceIDAdapterLastSeen_Ref;
        }

        /// <summary>
        /// The identifier is never copied, so a record matched through DBEqual keeps its key. A
        /// null source returns 0 and leaves every field unchanged.
        /// </summary>
        public int Merge(Adapter_Ref source)
        {
            int ChangeBitMask = 0;

            if (source == null) return 0;

            // Each field is replaced by the value CMIOB_BaseOb.Merge returns for the old and new
            // values. All calls share ChangeBitMask, so the returned value reflects every field's
            // call.
            IPMacVisibilityOnAdapter = CMIOB_BaseOb.Merge(IPMacVisibilityOnAdapter, source.IPMacVisibilityOnAdapter, ref ChangeBitMask);
            LastSeenDateTime = CMIOB_BaseOb.Merge(LastSeenDateTime, source.LastSeenDateTime, ref ChangeBitMask);
            GatewayMacAddressLastSeen_Ref = CMIOB_BaseOb.Merge(GatewayMacAddressLastSeen_Ref, source.GatewayMacAddressLastSeen_Ref, ref ChangeBitMask);
            WasInitialDetectProcessed = CMIOB_BaseOb.Merge(WasInitialDetectProcessed, source.WasInitialDetectProcessed, ref ChangeBitMask);
            MacAddressAdapterLastSeen_Ref = CMIOB_BaseOb.Merge(MacAddressAdapterLastSeen_Ref, source.MacAddressAdapterLastSeen_Ref, ref ChangeBitMask);
            IPAdapterLastSeen_Ref = CMIOB_BaseOb.Merge(IPAdapterLastSeen_Ref, source.IPAdapterLastSeen_Ref, ref ChangeBitMask);
            SubnetAdapterLastSeen_Ref = CMIOB_BaseOb.Merge(SubnetAdapterLastSeen_Ref, source.SubnetAdapterLastSeen_Ref, ref ChangeBitMask);

            return ChangeBitMask;
        }
    }

    #endregion
}
