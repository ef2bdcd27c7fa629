/*
 * Represents one media-centre user's quota record as a data contract derived from CMIOB_BaseOb.
 * Every constructor first runs modConstr to stamp a new ID and the object type, then fills its own
 * fields. DBEqual matches records by user name, and Merge folds in a newer record's values,
 * counting the changes and passing the counter on to the base class.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Fendavel.MInfraIS2.Info
{
	/// <summary> Defines the <see cref="CMIOB_MedienCenter" /> </summary>
	[Serializable]
	[DataContract]
	public sealed class CMIOB_MedienCenter : CMIOB_BaseOb, IDBHelper<CMIOB_MedienCenter>
	{
		/// <summary> Initializes a new instance of the <see cref="CMIOB_MedienCenter" /> class. </summary>
		/// <param name="username">The username<see cref="string" /></param>
		public CMIOB_MedienCenter(string username)
		{
			modConstr();
			isValid = false;
			userName = username;
		}

		/// <summary> Initializes a new instance of the <see cref="CMIOB_MedienCenter" /> class. </summary>
		public CMIOB_MedienCenter()
		{
			modConstr();
			isValid = false;
		}

		/// <summary> Initializes a new instance of the <see cref="CMIOB_MedienCenter" /> class. </summary>
		/// <param name="rhs">The rhs<see cref="CMIOB_MedienCenter" /></param>
		public CMIOB_MedienCenter(CMIOB_MedienCenter rhs)
		{
			// The copy takes rhs's data but not its ID, because modConstr always assigns a fresh
			// Guid.
			modConstr();
			userName = rhs.userName;
			quotaAvailable = rhs.quotaAvailable;
			quotaUsed = rhs.quotaUsed;
			displayName = rhs.displayName;
			isValid = rhs.isValid;
		}

		/// <summary> Gets or sets the userName </summary>
		[DataMember(Order = 1)]
		public string userName { get; set; }

		/// <summary> Gets or sets the quotaAvailable </summary>
		[DataMember(Order = 2)]
		public ulong quotaAvailable { get; set; }

		/// <summary> Gets or sets the quotaUsed </summary>
		[DataMember(Order = 3)]
		public ulong quotaUsed { get; set; }

		/// <summary> Gets or sets the displayName </summary>
		[DataMember(Order = 4)]
		public string displayName { get; set; }

		/// <summary> Gets or sets a value indicating whether isValid </summary>
		[DataMember(Order = 5)]
		public bool isValid { get; set; }

		/// <summary> The modConstr </summary>
		private void modConstr()
		{
			// ID, Typ, Description and isSignaled are not declared in this class, so they are
			// inherited fields that are reset for every new instance.
			ID = Guid.NewGuid();
			Typ = CMIOBObjectType.MedienCenter;
			Description = "CMIOB_MedienCenter";
			isSignaled = false;
		}

		/// <summary> The ToString </summary>
		/// <returns>The <see cref="string" /></returns>
		public override string ToString()
		{
			// The parameterless constructor leaves userName null, and in that case an empty string
			// is returned.
			if (userName != null)
				return userName;
			return "";
		}

		/// <summary> The ToExtString </summary>
		/// <returns>The <see cref="string" /></returns>
		public override string ToExtString()
		{
			// string.Format prints null values as empty text; for example, userName abc and
			// displayName Abc D give abc (Abc D).
			return string.Format("{0} ({1})", userName, displayName);
		}

		/// <summary> The DBEqual </summary>
		/// <param name="source">The source<see cref="CMIOB_MedienCenter" /></param>
		/// <returns>The <see cref="bool" /></returns>
		public bool DBEqual(CMIOB_MedienCenter source)
		{
			// Matching is ordinal and case-sensitive, and it requires this record's userName to be
			// non-null.
			return userName.Equals(source.userName);
		}

		/// <summary> The Merge </summary>
		/// <param name="source">The source<see cref="CMIOB_MedienCenter" /></param>
		/// <returns>The <see cref="int" /></returns>
		public int Merge(CMIOB_MedienCenter source)
		{
			int changes = 0;

			// Each field goes through a Merge overload that receives the running counter by
			// reference, and its result is written back to the field; the base-class merge runs
			// last with the same counter, so the returned total includes its changes.
			displayName = Merge(displayName, source.displayName, ref changes);
			quotaAvailable = Merge(quotaAvailable, source.quotaAvailable, ref changes);
			quotaUsed = Merge(quotaUsed, source.quotaUsed, ref changes);
			isValid = Merge(isValid, source.isValid, ref changes);
			base.Merge(source, ref changes);
			return changes;
		}

		/// <summary> The DBInit </summary>
		public override void DBInit()
		{
			base.DBInit();
		}

		/// <summary>
		/// Because of the Conditional attribute, calls to these empty methods are dropped at
		/// compile time unless SHOWMERGEREASON is defined.
		/// </summary>
		[Conditional("SHOWMERGEREASON")]
		private void printMergeReason2()
		{
		}

		[Conditional("SHOWMERGEREASON")]
		private void printMergeReason2(int changes, string txt)
		{
		}

		[Conditional("SHOWMERGEREASON")]
		private void printMergeReason()
		{
		}
	}
}
