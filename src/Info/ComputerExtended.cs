/*
 * Models extended details of one computer and merges a newer scan into the stored record. These
 * details are the user, the machine name, the workgroup or domain, the firewall text, share names,
 * local shares and mapped drives. CMIOB_ComputerExtended is matched by its Guid property. Its
 * Merge adds to a running count through base-class helpers for strings and through its own helpers
 * for the share and drive lists. Local_Share_List rebuilds its array by share name: shares present
 * on both sides are merged field by field through Local_Share.Merge, shares missing from the
 * source are dropped and new ones are appended. ConnectionData_List applies the same
 * keep-and-append pattern to plain strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.ServiceModel;
using Fendavel.MSystemHlp.OS;
namespace Fendavel.MInfraIS2.Info
{
    /// <summary>
    /// Stored record for one computer. ID and Typ come from the base class and are set at
    /// construction, while the separate Guid property is what DBEqual matches on.
    /// </summary>
    [Serializable()]
    [DataContract]
    public sealed class CMIOB_ComputerExtended : CMIOB_VisibilityBaseOb, IDBHelper<CMIOB_ComputerExtended>
    {
        /// <summary>
        /// Both constructors create empty share and drive list objects and run the base value
        /// setup. Only this one sets Guid.
        /// </summary>
        public CMIOB_ComputerExtended(Guid Guid)
            : base()
        {
            LocShareList = new Local_Share_List();
            LocDriveList = new Local_Mapped_Drive_List();
            Base_Init_Values_Mapping_IS_of_Value_type();
            this.Guid = Guid;
        }

        public CMIOB_ComputerExtended()
            : base()
        {
            LocShareList = new Local_Share_List();
            LocDriveList = new Local_Mapped_Drive_List();
            Base_Init_Values_Mapping_IS_of_Value_type();
        }

        [DataMember(Order = 1)]
        public Guid Guid { get; set; }
        [DataMember(Order = 2)]
        public String[] Wind32_ShareList { get; set; }
        [DataMember(Order = 3)]
        public String Firewall { get; set; }
        [DataMember(Order = 4)]
        public String User { get; set; }
        [DataMember(Order = 5)]
        public String MachineName { get; set; }
        [DataMember(Order = 6)]
        public String WorkGroupOrDomain { get; set; }
        [DataMember(Order = 7)]
        public Local_Share_List LocShareList { get; set; }
        [DataMember(Order = 8)]
        public Local_Mapped_Drive_List LocDriveList { get; set; }

        /// <summary>
        /// Runs in every constructor. ID gets a fresh value on each construction and is independent
        /// of Guid, so two objects for the same computer share Guid but never ID. Visibility starts
        /// at NotInit and isSignaled starts false.
        /// </summary>
        private void Base_Init_Values_Mapping_IS_of_Value_type()
        {
            ID = Guid.NewGuid();
            Typ = CMIOBObjectType.ComputerExtended;
            Description = "No Description";
            Visibility = Fendavel.MInfraIS2.Info.Visibility.NotInit;
            isSignaled = false;
        }

        /// <summary>
        /// Identity is the Guid alone. Names, user and lists are ignored, so a renamed machine with
        /// the same Guid still matches.
        /// </summary>
        public bool DBEqual(CMIOB_ComputerExtended source)
        {
            return Guid.CompareTo(source.Guid) == 0;
        }

        /// <summary>
        /// Each step adds to the same Count. The two list helpers add at most one per list, however
        /// many shares or drives differ inside it.
        /// </summary>
        public Int32 Merge(CMIOB_ComputerExtended source)
        {
            Int32 Count = 0;
            Wind32_ShareList = MergeStringArray(Wind32_ShareList, source.Wind32_ShareList, ref Count);
            Firewall = Merge(Firewall, source.Firewall, ref Count);
            User = Merge(User, source.User, ref Count);
            MachineName = Merge(MachineName, source.MachineName, ref Count);
            WorkGroupOrDomain = Merge(WorkGroupOrDomain, source.WorkGroupOrDomain, ref Count);
            LocShareList = Merge_Local_Share_List(LocShareList, source.LocShareList, ref Count);
            LocDriveList = Merge_Local_Mapped_Drive_List(LocDriveList, source.LocDriveList, ref Count);
            //only called to round things off not to calculate
            Merge(source, ref Count);
            return Count;
        }
        public override void DBInit()
        {
            base.DBInit();
        }

        /// <summary>
        /// Returns the list to store. If we had none, the incoming object itself is adopted. If
        /// both exist, ours is merged in place and the same object is returned. If the incoming
        /// list is null, null is returned. Each of these changes adds exactly one to count.
        /// </summary>
        private Local_Share_List Merge_Local_Share_List(Local_Share_List dest, Local_Share_List source, ref Int32 count)
        {
            if (dest == null)
            {   //no local shares so far
                if (source != null)
                {   //but incomming new list, so take it and increment count
                    dest = source;
                    count++;
                }
            }
            else
            {   //we have a local share
                if (source != null)
                {   //compare the new list to the old
                    // merge_Share_Lists changes dest in place, so dest still refers to our
                    // original list object afterwards.
                    if (dest.merge_Share_Lists(source))
                    {   //changed stuff so increment our counter
                        count++;
                    }
                }
                else
                {   //we got a share here and no share imcomming, so reset
                    dest = null;
                    count++;
                }
            }
            return dest;
        }
        /// <summary>
        /// Same three cases and the same single increment as Merge_Local_Share_List, with the
        /// both-present case handed to merge_Mapped_Drive_Lists.
        /// </summary>
        private Local_Mapped_Drive_List Merge_Local_Mapped_Drive_List(Local_Mapped_Drive_List dest,
            Local_Mapped_Drive_List source, ref Int32 count)
        {
            if (dest == null)
            {   //no local shares so far
                if (source != null)
                {   //but incomming new list, so take it and increment count
                    dest = source;
                    count++;
                }
            }
            else
            {   //we have a local share
                if (source != null)
                {   //compare the new list to the old
                    if (dest.merge_Mapped_Drive_Lists(source))
                    {   //changed stuff so increment our counter
                        count++;
                    }
                }
                else
                {   //we got something here and no list imcomming, so reset
                    dest = null;
                    count++;
                }
            }
            return dest;
        }

        /// <summary>
        /// Calls to these three methods are removed at compile time unless SHOWMERGEREASON is
        /// defined, and their bodies are empty either way.
        /// </summary>
        [Conditional("SHOWMERGEREASON")]
        private void CMIOB_ComputerExtended_ShowMergeChanges()
        {
        }

        [Conditional("SHOWMERGEREASON")]
        private void ShowReasonMessage(Int32 NumberChange, String ChangeText)
        {
        }

        [Conditional("SHOWMERGEREASON")]
        private void ShowStartMessage()
        {
        }
        public override string ToString()
        {
            return string.Format("User:{0} Machine:{1}", User, MachineName);
        }
        /// <summary>
        /// Compact text for logs. Firewall is cut to its first 12 characters or shown as NULL when
        /// missing, and null User, MachineName or WorkGroupOrDomain print as empty through
        /// string.Format.
        /// </summary>
        public override string ToExtString()
        {
            return string.Format("Usr={0} Mach={1} Grp={2} Firewall={3}",
                User, MachineName, WorkGroupOrDomain,
                Firewall == null ? "NULL" : (Firewall.Length <= 12 ? Firewall : Firewall.Substring(0, 12)));
        }

    }

    /// <summary>
    /// The shares of one computer. A null LocalShares means no shares.
    /// </summary>
    [Serializable()]
    [DataContract]
    public sealed class Local_Share_List
    {
        public Local_Share_List()
        {
            LocalShares = null;
        }
        [DataMember(Order = 1)]
        public Local_Share[] LocalShares { get; set; }

        public override string ToString()
        {
            if (LocalShares != null)
            {
                return "List Size: " + LocalShares.Length.ToString() + "\n";
            }

            return "List Null";
        }

        /// <summary>
        /// Returns true when the array was replaced or any share was merged, dropped or added. If
        /// both our array and the source object exist, a null source array clears ours, and
        /// otherwise the array is rebuilt by name. A null source object clears ours. If our array
        /// is null, the source array is adopted.
        /// </summary>
        public bool merge_Share_Lists(Local_Share_List source)
        {
            bool changed = false;
            
            if (LocalShares != null &&
                 source != null)
            {   //both have shares
                if (source.LocalShares == null)
                {   //source none, dest alsome, override ?
                    LocalShares = source.LocalShares;
                    changed = true;
                }
                else
                {
                    // First pass: each of our shares is merged with the first source share of the
                    // same Name, matched case-sensitively through DBEqual. Names with no partner
                    // are remembered in purgeList.
                    List<string> purgeList = new List<string>();
                    //compare entries all missing will be removed afterwards
                    Int32 ret = 0;
                    foreach (Local_Share mine in LocalShares)
                    {   //check every of our shares agains every new one
                        Boolean found = false;
                        foreach (Local_Share son in source.LocalShares)
                        {
                            if (mine.DBEqual(son))
                            {
                                ret = mine.Merge(son);
                                if (ret != 0)
                                {//amount of local share changes
                                    changed = true;
                                }
                                found = true;
                                break;
                            }
                        }
                        if (!found)                      
                        {
                            purgeList.Add(mine.Name);
                        }
                    }
                    //we are done now, all has been touched

                    //transfer our changed share values into our array                    
                    //we now know which ones to remove
                    //after taking them into the new array
                      //check and look which has been changed
                    List<Local_Share> TempList = new List<Local_Share>();
                    // Second pass: our shares are copied into TempList, except those whose Name is
                    // in purgeList. Since purging goes by name, every share of ours carrying a
                    // purged name is dropped.
                    foreach (Local_Share mine in LocalShares)
                    {
                        Boolean found = false;
                        foreach (string purge in purgeList)
                        {
                            if (String.Equals(mine.Name, purge))
                            {   //found to purge
                                found = true;
                                changed = true;
                                break;
                            }
                        }
                        if (found)
                            continue;

                        //add the remainder us valid share from old
                        TempList.Add(mine);
                    }
                      //add every doc not inplace in the new list
                    foreach (Local_Share son in source.LocalShares)
                    {
                        // Third pass: each source share whose Name is not among our original names
                        // is appended. Example: ours {A,B} and source {B,C} give B merged, A
                        // purged and C appended, so the result is {B,C} and the return value is
                        // true.
                        Boolean found = false;
                        foreach (Local_Share mine in LocalShares)
                        {
                            if (String.Equals(son.Name, mine.Name))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                            continue;

                        TempList.Add(son);
                        changed = true;
                    }
                    //back into our place
                    LocalShares = TempList.ToArray();
                }
            }
            else if (source == null)
            {//empty on the source, so take this as the one 
                if (LocalShares != null)
                {
                    LocalShares = null;
                    changed = true;
                }
            }
            else
            {   //empty on the dest, so take all from the source
                if (LocalShares == null)
                {
                    if (source.LocalShares != null)
                    {
                        LocalShares = source.LocalShares;
                        changed = true;
                    }
                }
            }

            return changed;
        }
    }

    /// <summary>
    /// One shared folder as reported by a scan. Name is its identity within a Local_Share_List.
    /// </summary>
    [Serializable()]
    [DataContract]
    public sealed class Local_Share : IDBHelper<Local_Share>
    {
        /// <summary>
        /// String fields start empty rather than null, so Merge's direct Equals calls on them have
        /// an object to run on for a newly built share. FreeSpace, Size and CurrentConnectedUser
        /// start with placeholder texts.
        /// </summary>
        public Local_Share()
            : base()
        {
            MaximumAllowed = String.Empty;
            Description = String.Empty;
            Name = String.Empty;
            Path = String.Empty;
            Status = String.Empty;

            FreeSpace = "Not yet available";
            Size = "Not yet available";
            CurrentConnectedUser = "Not available";
            ConCompList = new ConnectionData_List();
            ConUserList = new ConnectionData_List();
        }

        [DataMember(Order = 1)]
        public String Name { get; set; }
        [DataMember(Order = 2)]
        public String Path { get; set; }
        [DataMember(Order = 3)]
        public AccessControlEntryPermissions Access { get; set; }
        [DataMember(Order = 4)]
        public String MaximumAllowed { get; set; }
        [DataMember(Order = 5)]
        public Boolean AllowMaximum { get; set; }
        [DataMember(Order = 6)]
        public String Description { get; set; }
        [DataMember(Order = 7)]
        public DateTime InstallDate { get; set; }
        [DataMember(Order = 8)]
        public String Status { get; set; }
        [DataMember(Order = 9)]
        public ShareType Type { get; set; }
        [DataMember(Order = 10)]
        public Boolean Path_accessible { get; set; }
        [DataMember(Order = 11)]
        public string FreeSpace { get; set; }
        [DataMember(Order = 12)]
        public string Size { get; set; }
        [DataMember(Order = 13)]
        public string CurrentConnectedUser { get; set; }
        /// <summary>
        /// Set to true by Merge when any field differs. Nothing shown here resets it to false.
        /// </summary>
        [DataMember(Order = 14)]
        public bool Local_Share_changed { get; set; }
        [DataMember(Order = 15)]
        public ulong iFreeSpace { get; set; }
        [DataMember(Order = 16)]
        public ulong iSize { get; set; }
        [DataMember(Order = 17)]
        public ConnectionData_List ConCompList { get; set; }
        [DataMember(Order = 18)]
        public ConnectionData_List ConUserList { get; set; }

        public override string ToString()
        {
            StringBuilder st = new StringBuilder();

            st.Append("Access=" + Access.ToString());
            st.Append(System.Environment.NewLine);
            st.Append("Name=" + Name.ToString());
            st.Append(", Local Path: " + Path.ToString());

            st.Append("Description=" + Description.ToString());
            st.Append("InstallDate=" + InstallDate.ToString());
            st.Append("Status=" + Status.ToString());
            st.Append("Type=" + Type.ToString());
            st.Append("Path_accessible=" + Path_accessible.ToString());

            st.Append("FreeSpace=" + FreeSpace.ToString());
            st.Append("Size=" + Size.ToString());
            st.Append("CurrentConnectedUser=" + CurrentConnectedUser.ToString());
            st.Append("Local_Share_Change=" + Local_Share_changed.ToString());
            st.Append("AllowMaximum=" + AllowMaximum.ToString());

            // MaximumAllowed is the only field checked for null before printing.
            if (MaximumAllowed != null)
                st.Append("MaximumAllowed=" + MaximumAllowed.ToString());

            return st.ToString();
        }

        /// <summary>
        /// Matches by Name with an ordinal, case-sensitive comparison, so "Data" and "data" are
        /// different shares. Two null names match.
        /// </summary>
        public bool DBEqual(Local_Share source)
        {
            if (Name == null)
            {
                if (source.Name == null)
                    return true;
                return false;
            }
            if (Name != null &&
                source.Name == null)
                return false;

            if (Name == null &&
                source.Name != null)
                return false;
            return Name.Equals(source.Name);

        }

        /// <summary>
        /// Copies every differing field from locShare, Name included, and returns how many fields
        /// differed; each connection list counts one when its merge changed it. Any nonzero count
        /// sets Local_Share_changed. Example: if only FreeSpace and
        /// iFreeSpace differ, it returns 2. Size and MaximumAllowed use the string == operator,
        /// which also compares values.
        /// </summary>
        public Int32 Merge(Local_Share locShare)
        {

            Int32 Count = 0;

            if (Access != locShare.Access)
            {
                Access = locShare.Access;
                Count++;
            }

            if (AllowMaximum != locShare.AllowMaximum)
            {
                AllowMaximum = locShare.AllowMaximum;
                Count++;
            }

            if (!(String.Equals(CurrentConnectedUser, locShare.CurrentConnectedUser)))
            {
                CurrentConnectedUser = locShare.CurrentConnectedUser;
                Count++;
            }

            if (!(String.Equals(Description, locShare.Description)))
            {
                Description = locShare.Description;
                Count++;
            }

            if (!(String.Equals(FreeSpace, locShare.FreeSpace)))
            {
                FreeSpace = locShare.FreeSpace;
                Count++;
            }

            if (InstallDate != locShare.InstallDate)
            {
                InstallDate = locShare.InstallDate;
                Count++;
            }

            if (MaximumAllowed != locShare.MaximumAllowed)
            {
                MaximumAllowed = locShare.MaximumAllowed;
                Count++;
            }

            // After a DBEqual match, Name is already equal, so this step adds nothing to Count.
            if (!(String.Equals(Name, locShare.Name)))
            {
                Name = locShare.Name;
                Count++;
            }

            if (!(String.Equals(Path, locShare.Path)))
            {
                Path = locShare.Path;
                Count++;
            }

            if (Path_accessible != locShare.Path_accessible)
            {
                Path_accessible = locShare.Path_accessible;
                Count++;
            }

            if (Size != locShare.Size)
            {
                Size = locShare.Size;
                Count++;
            }

            if (!(String.Equals(Status, locShare.Status)))
            {
                Status = locShare.Status;
                Count++;
            }

            if (Type != locShare.Type)
            {
                Type = locShare.Type;
                Count++;
            }

            if (iSize != locShare.iSize)
            {
                iSize = locShare.iSize;
                Count++;
            }

            if (iFreeSpace != locShare.iFreeSpace)
            {
                iFreeSpace = locShare.iFreeSpace;
                Count++;
            }

            if (ConCompList.merge_ConnectionData_List(locShare.ConCompList))
                Count++;

            if (ConUserList.merge_ConnectionData_List(locShare.ConUserList))
                Count++;

            if( Count != 0)
                Local_Share_changed = true;
            return Count;
        }
    }

    /// <summary>
    /// Connection strings of one share. A null ConDataList means no entries.
    /// </summary>
    [Serializable()]
    [DataContract]
    public sealed class ConnectionData_List
    {
        public ConnectionData_List()
        {
            ConDataList = null;
        }
        [DataMember(Order = 1)]
        public String[] ConDataList { get; set; }

        public override string ToString()
        {
            if (ConDataList != null)
            {
                return "List Size: " + ConDataList.Length.ToString() + "\n";
            }

            return "List Null";
        }
        /// <summary>
        /// Acts only when the source object exists and either array is set. A null source array
        /// clears ours, a null array of ours takes the source's, and otherwise a new array is
        /// built.
        /// </summary>
        public bool merge_ConnectionData_List(ConnectionData_List source)
        {
            bool changed = false;

            if (source != null &&
                (ConDataList != null || source.ConDataList != null))
            {
                if (source.ConDataList == null)
                {   //source none, dest alsome, 
                    ConDataList = source.ConDataList;
                    changed = true;
                }
                else if (ConDataList == null)
                {   //source not null dest null
                    ConDataList = source.ConDataList;
                    changed = true;
                }
                else
                {
                    //clear all our ConnectionData                        
                    List<string> ConnList = new List<string>();

                    //compare our connection lists
                    foreach (string my in ConDataList)
                    {
                        // First pass: each of our strings that the source holds is kept once, in
                        // our order; one that the source lacks is a change.
                        Boolean kept = false;
                        foreach (string son in source.ConDataList)
                        {
                            if (my.Equals(son))
                            {
                                ConnList.Add(my);
                                kept = true;
                                break;
                            }
                        }
                        if (!kept)
                            changed = true;
                    }

                    //add every string not inplace, so new ones
                    //or the once moved to the new list
                    foreach (string son in source.ConDataList)
                    {
                        // Second pass: source strings not already in ConnList are appended.
                        // Example: ours [x,y] and source [y,z] give [y,z].
                        Boolean found = false;
                        foreach (string mys in ConnList)
                        {
                            found = false;
                            if (son.Equals(mys))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                            continue;
                        ConnList.Add(son);
                        changed = true;
                    }
                    //and make it the new one                            
                    ConDataList = ConnList.ToArray();

                }
            }
            return changed;
        }
    }
}
