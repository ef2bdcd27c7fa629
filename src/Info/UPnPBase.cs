/*
 * Holds UPnP icon descriptions and DLNA device capability documents as serializable data contracts
 * and brings stored copies up to date from newer scans. Each item type is identified by one key
 * field through DBEqual: the icon by URL, the document by DevClass, both compared ignoring case.
 * Merge then copies the remaining fields from a newer copy and returns the change count gathered
 * by the shared CMIOB_BaseOb helpers. DLNADeviceDocList pairs its documents with an incoming list
 * through DBEqual, merges each pair, appends unmatched incoming documents and reports only whether
 * anything changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Fendavel.MSystemHlp.OS;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
namespace Fendavel.MInfraIS2.Info
{
    /// <summary>
    /// One icon offered by a device. URL is the key used by DBEqual, and Merge never changes it, so
    /// a merge only updates the descriptive fields of an icon that already matched.
    /// </summary>
    [Serializable()]
    [DataContract]
    public sealed class UPnPIcon : IDBHelper<UPnPIcon>
    {
        public UPnPIcon()
            : base()
        {
        }
        [DataMember(Order = 1)]
        public string URL { get; set; }
        [DataMember(Order = 2)]
        public string MimeType { get; set; }
        [DataMember(Order = 3)]
        public Int32 Width { get; set; }
        [DataMember(Order = 4)]
        public Int32 Height { get; set; }
        [DataMember(Order = 5)]
        public Int32 Depth { get; set; }
        [DataMember(Order = 6)]
        public string LocalPath { get; set; }
        [DataMember(Order = 7)]
        public SystemErrorCodes DownloadError { get; set; }

        /// <summary>
        /// Single-line diagnostic text with comma-separated fields. A null string field prints as
        /// empty after its label.
        /// </summary>
        public override string ToString()            
        {
            StringBuilder st = new StringBuilder();
            st.Append("URL: " + URL);
            st.Append(", Mime Type: " + MimeType);
            st.Append(", Height: " + Height);
            st.Append(", Width: " + Width);
            st.Append(", Depth: " + Depth);
            st.Append(", Local Path: " + LocalPath);
            st.Append(", Error: " + DownloadError);
            return st.ToString();
        }

        public bool DBEqual(UPnPIcon source)
        {
            if (URL == null &&
                source.URL == null)
                return true;
            if (URL != null &&
                source.URL == null)
                return false;

            if (URL == null &&
                source.URL != null)
                return false;
            //check the base URL part for equal;
            return URL.Equals(source.URL, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// URL is left out because it is the key DBEqual already matched on. Count is passed by
        /// reference through every helper, so the returned value is the total they add, and zero
        /// means nothing was reported as changed.
        /// </summary>
        public Int32 Merge(UPnPIcon source)
        {
            Int32 Count = 0;

            MimeType = CMIOB_BaseOb.Merge(MimeType, source.MimeType, ref Count);
            Width = CMIOB_BaseOb.Merge(Width, source.Width, ref Count);
            Height = CMIOB_BaseOb.Merge(Height, source.Height, ref Count);
            Depth = CMIOB_BaseOb.Merge(Depth, source.Depth, ref Count);
            LocalPath = CMIOB_BaseOb.Merge(LocalPath, source.LocalPath, ref Count);
            DownloadError = CMIOB_BaseOb.Merge(DownloadError, source.DownloadError, ref Count);
            return Count;
        }
    }

    /// <summary>
    /// The capability documents of one device. A null DeviceDocs means no documents, and Merge
    /// treats it that way.
    /// </summary>
    [Serializable()]
    [DataContract]
    public sealed class DLNADeviceDocList
    {
        public DLNADeviceDocList()
        {
            DeviceDocs = null;
        }
        [DataMember(Order = 1)]
        public DLNADeviceDoc[] DeviceDocs { get; set; }

        public override string ToString()
        {
            if (DeviceDocs != null)
            {
                StringBuilder st = new StringBuilder();
                st.Append("List Size: " + DeviceDocs.Length);
                foreach (DLNADeviceDoc doc in DeviceDocs)
                {
                    if (doc != null)
                        st.Append("Doc: " + doc.ToString());
                    else
                        st.Append("DC NULL");

                }
                return st.ToString();
            }
            return "List Null";
        }

        /// <summary>
        /// Returns true when the stored array was replaced or any document changed. A null source
        /// clears our array. If both arrays are null, nothing happens. If only ours is null, the
        /// source array object itself is adopted, shared and not copied. If only the source array
        /// is null, ours is cleared. Otherwise a new array is built from both.
        /// </summary>
        public bool Merge(DLNADeviceDocList source)
        {
            bool dataChanged = false;

            if (source != null)
            {
                //if both empty return       
                if (source.DeviceDocs == null &&
                    DeviceDocs == null)
                {   //both empty nothing to do
                }
                else
                {
                    if (DeviceDocs == null)
                    {   //we have nothing yet, so take what we get
                        DeviceDocs = source.DeviceDocs;
                        dataChanged = true;
                    }
                    else
                    {
                        if (source.DeviceDocs == null)
                        {   //nothing incoming, so drop ours
                            DeviceDocs = source.DeviceDocs;
                            dataChanged = true;
                        }
                        else
                        {
                            // DocList is built from scratch. It first receives our documents that
                            // matched a source document, after merging them in place, and then the
                            // source documents with no match in ours. Example: ours [A,B] and
                            // source [B,C] give [B merged, C], with dataChanged true because C was
                            // added.
                            List<DLNADeviceDoc> DocList = new List<DLNADeviceDoc>();
                            //add all matching new doc to our list
                            Int32 ret = 0;
                            foreach (DLNADeviceDoc mydoc in DeviceDocs)
                            {
                                foreach (DLNADeviceDoc ndoc in source.DeviceDocs)
                                {                                    
                                    if (mydoc.DBEqual(ndoc))
                                    {
                                        ret = mydoc.Merge(ndoc);
                                        if( ret !=0 )
                                          dataChanged = true;
                                        DocList.Add(mydoc);
                                        // The break merges each of our documents with only the
                                        // first source document of the same DevClass.
                                        break;
                                    }
                                }
                            }
                            // A dropped document of ours is a change too.
                            if (DocList.Count != DeviceDocs.Length)
                                dataChanged = true;

                            //add every doc not inplace
                            foreach (DLNADeviceDoc ndoc in source.DeviceDocs)
                            {
                                Boolean found = false;
                                // An incoming document counts as new only if no document in our
                                // original array has the same DevClass. Documents dropped in the
                                // first pass still count as present here.
                                foreach (DLNADeviceDoc mydoc in DeviceDocs)
                                {
                                    if (ndoc.DBEqual(mydoc))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    DocList.Add(ndoc);
                                    dataChanged = true;
                                }
                            }

                            //and make it the new one                            
                            DeviceDocs = DocList.ToArray();
                        }
                    }
                }
            }
            else
            {
                if (DeviceDocs != null)
                {
                    DeviceDocs = null;
                    dataChanged = true;
                }
            }
            return dataChanged;
        }
    }

    /// <summary>
    /// One capability document, keyed by DevClass.
    /// </summary>
    [Serializable()]
    [DataContract]
    public sealed class DLNADeviceDoc : IDBHelper<DLNADeviceDoc>
    {
        public DLNADeviceDoc()
            : base()
        {
        }
        [DataMember(Order = 1)]
        public string DevClass { get; set; }
        [DataMember(Order = 2)]
        public string DevCapability { get; set; }
        [DataMember(Order = 3)]
        public Int32 MajorVersion { get; set; }
        [DataMember(Order = 4)]
        public Int32 MinorVersion { get; set; }

        /// <summary>
        /// DevClass and DevCapability are written back to back with no separator, and a null
        /// DevCapability shows as NULL.
        /// </summary>
        public override string ToString()
        {
            StringBuilder st = new StringBuilder();
            st.Append(DevClass);
            st.Append(DevCapability == null ? "NULL" : DevCapability);
            st.Append(" Major: " + MajorVersion);
            st.Append(" Minor: " + MinorVersion);
            return st.ToString();
        }

        /// <summary>
        /// Same matching rules as UPnPIcon.DBEqual, but on DevClass. For example, "dmr" matches
        /// "DMR", and two null classes match.
        /// </summary>
        public bool DBEqual(DLNADeviceDoc source)
        {
            if (DevClass == null &&
                source.DevClass == null)
                return true;
            if (DevClass != null &&
                source.DevClass == null)
                return false;

            if (DevClass == null &&
                source.DevClass != null)
                return false;
            return DevClass.Equals(source.DevClass, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// DevClass is the matched key and is not copied. The three remaining fields feed one
        /// shared Count, whose total is returned.
        /// </summary>
        public Int32 Merge(DLNADeviceDoc source)
        {
            Int32 Count = 0;
            DevCapability = CMIOB_BaseOb.Merge(DevCapability, source.DevCapability, ref Count);
            MajorVersion = CMIOB_BaseOb.Merge(MajorVersion, source.MajorVersion, ref Count);
            MinorVersion = CMIOB_BaseOb.Merge(MinorVersion, source.MinorVersion, ref Count);
            return Count;
        }
    }
}
