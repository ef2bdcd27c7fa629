/*
 * Describes one NetBIOS share or printer of a host: its name and comment, sizes, local path and
 * seen state, plus the timestamps for when it appeared or vanished. Merge copies a newly scanned
 * share over the stored one. It records in Changes which of the two transition timestamps
 * differed, and reports through the caller's counter and its return value whether anything
 * changed.
 */
namespace Fendavel.MInfraIS2.Info 
{
    using System;
    using System.Runtime.Serialization;
    using System.Linq;
    using System.Text;
    using System.Xml.Serialization;


    [Serializable]
    [DataContract]
    public sealed class NBShare
    {
        public NBShare(string name)
        {
            this.Name = name;
        }
        public NBShare()
        {

        }


        [DataMember(Order = 1)]
        public string Name { get; set; }
        [DataMember(Order = 2)]
        public string Comment { get; set; }
        [DataMember(Order = 3)]
        public Int64 FreeBytesAvailable { get; set; }
        [DataMember(Order = 4)]
        public Int64 TotalNumBytes { get; set; }
        [DataMember(Order = 5)]
        public Int64 TotalNumFreeBytes { get; set; }
        [DataMember(Order = 6)]
        public string ShareLocalPath { get; set; }
        [DataMember(Order = 7)]
        public bool IsSeen { get; set; }
        [DataMember(Order = 8)]
        public DateTime LastSeenDateTime { get; set; }
        [DataMember(Order = 9)]
        public DateTime LastChangeToDetected { get; set; }
        [DataMember(Order = 10)]
        public DateTime LastActiveChangeToNotDetected { get; set; }
        /// <summary>
        /// Rebuilt from scratch on each Merge, so it holds only the timestamp flags of the latest
        /// merge.
        /// </summary>
        [DataMember(Order = 11)]
        public NBShareChangeFlags Changes { get; set; }


        public override string ToString()
        {
			// Yields "Name (Comment)", or just Name, or "---" when Name is empty; a comment
			// without a name is not shown.
			if (!string.IsNullOrEmpty (this.Name))
			{
				if (!string.IsNullOrEmpty (this.Comment))
					return this.Name + " (" + this.Comment + ")";
				return this.Name;
			}
            return "---";
        }
        public string ToFullString()
        {
            // Parts are appended with no separators except the size block. For example, Name DATA,
            // no comment, sizes 10, 100 and 20, no path and IsSeen true give "DATA -
            // 10:100/20True" followed directly by the last-seen time.
            StringBuilder sb = new StringBuilder();
            if (!String.IsNullOrEmpty(this.Name))
            {
                sb.Append(this.Name);
            }
            if (!String.IsNullOrEmpty(this.Comment))
            {
                sb.Append(this.Comment);
            }
            sb.AppendFormat(" - {0}:{1}/{2}",
                    this.FreeBytesAvailable.ToString(),
                    this.TotalNumBytes.ToString(),
                    this.TotalNumFreeBytes.ToString()
                    );
            if (!String.IsNullOrEmpty(this.ShareLocalPath))
                sb.Append(this.ShareLocalPath);
            sb.Append(this.IsSeen.ToString());
            sb.Append(this.LastSeenDateTime.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Merges the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="ChangesBitMask">The changes bit mask.</param>
        /// <returns>True, if changes was done, else false</returns>
        public Boolean Merge(NBShare source, ref int ChangesBitMask)
        {
            // The result is true only when the local count ends above zero; that count is then
            // added to the caller's counter.
            Boolean rt = false;
            int l_changes = 0; // will be increment, if any change is detected
            this.Comment = CMIOB_BaseOb.Merge(this.Comment, source.Comment, ref l_changes);
            this.FreeBytesAvailable = CMIOB_BaseOb.Merge(this.FreeBytesAvailable, source.FreeBytesAvailable, ref l_changes);
            this.TotalNumBytes = CMIOB_BaseOb.Merge(this.TotalNumBytes, source.TotalNumBytes, ref l_changes);
            this.TotalNumFreeBytes = CMIOB_BaseOb.Merge(this.TotalNumFreeBytes, source.TotalNumFreeBytes, ref l_changes);
            this.ShareLocalPath = CMIOB_BaseOb.Merge(this.ShareLocalPath, source.ShareLocalPath, ref l_changes);
            this.IsSeen = CMIOB_BaseOb.Merge(this.IsSeen, source.IsSeen, ref l_changes);
            this.LastSeenDateTime = CMIOB_BaseOb.Merge(this.LastSeenDateTime, source.LastSeenDateTime, ref l_changes);
            // Changes is cleared first so flags from an earlier merge do not linger.
            this.Changes = NBShareChangeFlags.none;
            // Each timestamp is compared before it is overwritten, since after the copy the two
            // would always be equal. A stored LastChangeToDetected that differs from the source's
            // sets that flag; equal values leave it clear.
            if( this.LastChangeToDetected != source.LastChangeToDetected )
                this.Changes |= NBShareChangeFlags.LastChangeToDetected;
            this.LastChangeToDetected = CMIOB_BaseOb.Merge(this.LastChangeToDetected, source.LastChangeToDetected, ref l_changes);
            if( this.LastActiveChangeToNotDetected != source.LastActiveChangeToNotDetected)
                this.Changes |= NBShareChangeFlags.LastActiveChangeToNotDetected;
            this.LastActiveChangeToNotDetected = CMIOB_BaseOb.Merge(this.LastActiveChangeToNotDetected, source.LastActiveChangeToNotDetected, ref l_changes);
            if (l_changes > 0)
            {
                ChangesBitMask += l_changes;
                rt = true;
            }

            return rt;
        }

    }
}
