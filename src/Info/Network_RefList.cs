/*
 * Keeps a serializable list of key and Network_Ref pairs that can be updated one sighting at a
 * time or merged with a newer copy. Every method that reads or changes the list takes the lock on
 * SyncRoot, so updates, lookups and string dumps from different threads run one after another.
 * Update_wMacAddressExists records a sighting by changing the visibility and its change time. Merge
 * reconciles a whole incoming list entry by entry, and the static MergeNetwork_RefList wraps it
 * and counts changes for the caller.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Fendavel.MInfraIS2.Info
{
	[DataContract, System.Serializable]
	public sealed class Network_RefList
	{
		#region ctor, dtor
      public Network_RefList (  )
		{
			lock (SyncRoot)
			{
				networks = null;
			}
		}
		#endregion

		#region Fields
		[DataMember (Order = 1)]
		public List<KeyValuePair<string, Network_Ref>> networks
		{
			get;
			set;
		}
		#endregion

		[System.NonSerialized]
		private object _SyncRoot;
		public object SyncRoot
		{
			get
			{
				if (_SyncRoot == null)
				{
					object newInstance = new object (  );
					System.Threading.Interlocked.CompareExchange (ref _SyncRoot, newInstance, null);
				}
				return _SyncRoot;
			}
		}

		#region public Methods

		/// <summary>
		/// Gives "(null)" when no list exists, otherwise for example "Count: 1;
		/// #&lt;mac&gt;/&lt;time&gt;/I/D#". The nested call takes the same lock again, which
		/// Monitor allows on the same thread.
		/// </summary>
		public override string ToString()
		{
			lock (SyncRoot)
			{
				if (networks != null)
					return "Count: "  +  networks.Count.ToString()  +  Network_RefsToStringShort (networks);
				else
					return "(null)";
			}
		}

		/// <summary>
		/// Formats whatever list is passed in, under this instance's lock. An entry with an empty
		/// key adds "No entry!" with no separator, and a null list returns an empty string.
		/// </summary>
		public string Network_RefsToStringShort
		(   List<KeyValuePair <string, Network_Ref>> dict
		)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string Result = string.Empty;
			
			lock (SyncRoot)
			{
				if (dict != null)
				{
					foreach (KeyValuePair <string, Network_Ref> kvp in dict)
					{
						if (string.IsNullOrEmpty (kvp.Key))
						{
							sb.Append ("No entry!");
							continue;
						}
						Network_Ref ntInfo = kvp.Value;
						sb.Append ("; #");
						sb.Append (ntInfo.GatewayMac.ToString());
						sb.Append ("/");
						sb.Append (ntInfo.LastSeenDateTime.ToString());
						sb.Append (ntInfo.WasInitialDetectProcessed ?   "/I" : "/not I");
						sb.Append (ntInfo.VisibleState == Visibility.Detected ?   "/D" : "/nD");
						sb.Append ("#");						
					}
					Result = sb.ToString();
				}
			}
			return Result;
		}

		/// <summary>
		/// Entries are joined with no separator, so two entries give
		/// "&lt;mac1&gt;/I&lt;mac2&gt;/nI". An empty key writes "Err!".
		/// </summary>
		public string Network_RefIDsToStringShort (  )
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string Result = string.Empty;
			
			lock (SyncRoot)
			{
				if (networks != null)
				{
					foreach (KeyValuePair <string, Network_Ref> kvp in networks)
					{
						if (string.IsNullOrEmpty (kvp.Key))
						{
							sb.Append ("Err!");
							continue;
						}
						Network_Ref ntInfo = kvp.Value;
						sb.Append (ntInfo.GatewayMac.ToString());
						sb.Append (ntInfo.WasInitialDetectProcessed ?   "/I" : "/nI");
					}
					Result = sb.ToString();
				}
			}
			return Result;
		}

		/// <summary>
		/// Only the initial-detect flag is cleared, so every entry counts as not yet processed; all
		/// other fields stay as they are.
		/// </summary>
		public void DBInit (  )
		{
			lock (SyncRoot)
			{
				if (networks != null)
				{
					foreach (KeyValuePair <string, Network_Ref> kvp in networks)
						kvp.Value.WasInitialDetectProcessed = false;
				}
			}
		}
		#endregion


		#region public static Methods

		/// <summary>
		/// Returns the list the caller should keep, which may be a different object from target,
		/// and adds one to ChangesBitMask for each change. A null target takes source as it is. A
		/// null source with a non-null target returns null and counts one change. Two nulls return
		/// null with no change.
		/// </summary>
		public static Network_RefList MergeNetwork_RefList
		(  Network_RefList target, Network_RefList source, ref int ChangesBitMask
		)
		{
			if (target == null)
			{
				if (source != null)
				{
					target = source;
					ChangesBitMask++;
				}
			}
			else
			{
				if (source != null)
				{
					if (target.Merge (source))
						ChangesBitMask++;
				}
				else
				{
					target = source;
					ChangesBitMask++;
				}
			}
			return target;
		}

		/// <summary>
		/// When both lists exist, a new list is built. Keys found on both sides keep this object's
		/// Network_Ref with the source values merged into it. Keys found only in the source are
		/// added, and keys found only here are left out.
		/// </summary>
		public bool Merge (  Network_RefList source)
		{
			bool result = false;
			lock (SyncRoot)
			{
				if (source != null)
				{
					if (source.networks == null)
					{
						if (networks != null)
						{
							networks = source.networks;
							result = true;
						}
					}
					else if (source.networks != null && networks == null)
					{
						networks = source.networks;
						result = true;
					}
					else if (source.networks != null && networks != null)
					{
						List <KeyValuePair <string, Network_Ref>> work = new List <KeyValuePair<string, Network_Ref>>();
						int Changes = 0;
						foreach (KeyValuePair <string, Network_Ref> kvpAct in networks)
						{
							foreach (KeyValuePair <string, Network_Ref> kvpNew in source.networks)
							{
								if (kvpAct.Key.Equals (kvpNew.Key))
								{
									// Any non-zero count marks the whole merge as changed; the
									// counts are not added up.
									Changes = kvpAct.Value.Merge (kvpNew.Value);
									if (Changes != 0)
										result = true;
									work.Add (new KeyValuePair <string, Network_Ref> (kvpAct.Key, kvpAct.Value));
									break;
								}
							}
						}
						// A key dropped from here is a change too.
						if (work.Count != networks.Count)
							result = true;
						foreach (KeyValuePair <string, Network_Ref> kvpNew in source.networks)
						{
							bool foundOld = false;
							foreach (KeyValuePair<string,Network_Ref> kvpAct in networks)
							{
								if (kvpNew.Key.Equals (kvpAct.Key))
								{
									foundOld = true;
									break;
								}
							}
							if (foundOld)
								continue;
							// A newly added entry gets its flags rebuilt from its timestamps. Each
							// time that is not DateTime.MinValue sets the matching flag.
							kvpNew.Value.Changes = IPMacChangeFlags.none;
							if ( System.DateTime.MinValue != kvpNew.Value.LastChangeToDetected)
								kvpNew.Value.Changes |= IPMacChangeFlags.LastChangeToDetected;
							if ( System.DateTime.MinValue != kvpNew.Value.LastActiveChangeToNotDetected)
								kvpNew.Value.Changes |= IPMacChangeFlags.LastActiveChangeToNotDetected;
							work.Add (new KeyValuePair<string, Network_Ref> (kvpNew.Key, kvpNew.Value));
							result = true;
						}
						networks = work;
					}
				}
				else
				{
					if (networks != null)
					{
						networks = null;
						result = true;
					}
				}
			}
			return result;
		}
		#endregion

		#region private Methods
		private bool ExistsNetwork
		(  string mac
		)
		{
			return networks.Exists
				(  delegate (KeyValuePair<string, Network_Ref> kvp)
					{
						return (string.Equals (kvp.Key, mac));
					}
				);
		}

		/// <summary>
		/// When nothing matches, List.Find returns a default pair whose Key is null, and the Key
		/// check turns that into false.
		/// </summary>
		private bool FindEntry
		(  string infName,
		   out Network_Ref Info
		)
		{
			try
			{
				KeyValuePair<string, Network_Ref> result = networks.Find
					(  delegate (KeyValuePair<string, Network_Ref> kvp)
						{
							return (string.Equals (kvp.Key, infName));
						}
					);
				if (result.Key != null)
				{
					Info = result.Value;
					return true;
				}
				Info = null;
				return false;
			}
			catch (System.ArgumentNullException)
			{
				Info = null;
				return false;
			}
		}
		#endregion

		#region internal Methods
		internal void Update_wMacAddressExists
		(  string infName,
		   Visibility visibleState,
		   System.DateTime updateTime,
		   bool wasInitialDetectProcessed
		)
		{
			if (string.IsNullOrEmpty (infName))
				return;
			lock (SyncRoot)
			{
				if (networks == null)
					networks = new List<KeyValuePair<string, Network_Ref>>();
				if (networks != null)
				{
					Network_Ref netInfo;
					// A known entry changes state only on a transition. For example, Detected at
					// 10:00 and again at 10:05 keeps LastChangeToDetected at 10:00 but sets
					// LastSeenDateTime to 10:05.
					if (FindEntry (infName, out netInfo))
					{
						Visibility oldvi = netInfo.VisibleState;
						if (visibleState == Visibility.Detected)
						{
							if (oldvi != Visibility.Detected)
							{
								netInfo.VisibleState = Visibility.Detected;
								netInfo.LastChangeToDetected = updateTime;
							}
						}
						else
						{
							if (oldvi == Visibility.Detected)
							{
								netInfo.VisibleState = Visibility.NotDetected;
								netInfo.LastActiveChangeToNotDetected = updateTime;
							}
						}
						netInfo.WasInitialDetectProcessed = wasInitialDetectProcessed;
						netInfo.LastSeenDateTime = updateTime;
					}
					else
					{
						Network_Ref newInfo = new Network_Ref (infName,
						                                        visibleState,
						                                        updateTime,
						                                        wasInitialDetectProcessed
						                                       );
						networks.Add (new KeyValuePair <string, Network_Ref> (infName, newInfo));
					}
				}
			}
		}
		/// <summary>
		/// Returns the stored Network_Ref object itself, so changes the caller makes show up in the
		/// list. Returns null for an empty id, a missing list or an unknown key.
		/// </summary>
		internal Network_Ref Get_Network_Ref (  string networkID)
		{
			if (string.IsNullOrEmpty (networkID))
				return null;
			Network_Ref result = null;
			lock (SyncRoot)
			{
				if (networks != null)
				{
					if (!string.IsNullOrEmpty (networkID))
					{
						if (!FindEntry (networkID, out result))
							result = null;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Creates an empty list when none exists. The lock covers only getting the enumerator, not
		/// the enumeration that follows.
		/// </summary>
		public List<KeyValuePair <string, Network_Ref>>.Enumerator GetEnumerator (  )
		{
			lock (SyncRoot)
			{
				if (networks == null)
					networks = new List <KeyValuePair <string, Network_Ref>>();
				return networks.GetEnumerator();
			}
		}
		#endregion
	}
}
