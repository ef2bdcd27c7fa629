/*
 * The base of every stored record: its identity (ID, Typ), Description and the signal flag, and
 * the one merge step that all merges share. The three-argument Merge takes the source value and
 * counts one change when the two values differ, else keeps the stored one. CMIOB_VisibilityBaseOb
 * adds the record's Visibility and merges it with the same step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Fendavel.MInfraIS2.Info
{
    /// <summary>
    /// DBEqual tells whether source is the same record; Merge folds source into this one and
    /// returns the number of changes.
    /// </summary>
    public interface IDBHelper<T>
    {
        bool DBEqual(T source);
        int Merge(T source);
    }

    [Serializable]
    [DataContract]
    public abstract class CMIOB_BaseOb
    {
        [DataMember(Order = 1)]
        public Guid ID { get; set; }
        [DataMember(Order = 2)]
        public CMIOBObjectType Typ { get; set; }
        [DataMember(Order = 3)]
        public string Description { get; set; }
        [DataMember(Order = 4)]
        public bool isSignaled { get; set; }

        public abstract string ToExtString();

        public virtual void DBInit()
        {
        }

        public static T Merge<T>(T actual, T source, ref int changes)
        {
            if (EqualityComparer<T>.Default.Equals(actual, source))
                return actual;
            changes++;
            return source;
        }

        /// <summary>
        /// Like Merge, but two arrays with the same elements in the same order, nulls included,
        /// count as equal.
        /// </summary>
        public static string[] MergeStringArray(string[] actual, string[] source, ref int changes)
        {
            if (actual == null ? source == null : source != null && actual.SequenceEqual(source))
                return actual;
            changes++;
            return source;
        }

        /// <summary>
        /// ID and Typ are the record's identity and stay; Description is merged.
        /// </summary>
        public void Merge(CMIOB_BaseOb source, ref int changes)
        {
            Description = Merge(Description, source.Description, ref changes);
        }
    }

    [Serializable]
    [DataContract]
    public abstract class CMIOB_VisibilityBaseOb : CMIOB_BaseOb
    {
        [DataMember(Order = 1)]
        protected Visibility _Visibility;

        public virtual Visibility Visibility
        {
            get { return _Visibility; }
            set { _Visibility = value; }
        }

        public void Merge(CMIOB_VisibilityBaseOb source, ref int changes)
        {
            MergeWithoutLastModifiedTrigger(source, ref changes);
        }

        /// <summary>
        /// Merges the field behind Visibility, so that a derived setter (CMIOB_IPMac stamps
        /// LastSeenDateTime on Detected) does not run during a merge.
        /// </summary>
        public void MergeWithoutLastModifiedTrigger(CMIOB_VisibilityBaseOb source, ref int changes)
        {
            _Visibility = Merge(_Visibility, source._Visibility, ref changes);
            base.Merge(source, ref changes);
        }
    }
}
