/*
 * Keeps, per gateway, a list of adapter references saying on which adapters that gateway was seen
 * and whether it is visible there, plus a per-gateway record of its visibility and timestamps.
 * Adapter_RefList guards its array with a lock on SyncRoot, and every read or write of the array
 * goes through that lock. After loading stored data, DBInit must run first: it resets every entry
 * to not yet processed and NotInit and drops entries with short adapter IDs. Lists from storage
 * are then combined with Merge, kept current with Add and UpdateState, and queried with Find,
 * IsDetectedOnAdapter, IsDetectedStillInList and GetDetectedOnAdapter. Network_Ref holds one
 * gateway's state and merges field by field through CMIOB_BaseOb.Merge, which collects a change
 * count in a shared ref counter.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Runtime.Serialization;

using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml.Serialization;

namespace Fendavel.MInfraIS2.Info
{
  /// <summary>
  /// Klasse zur Beschreibung der Viszibilität der Addapter die in der Datenbank gespeichert
  /// sind.
  /// 
  /// Datenbank ist in derMachine abgebildet wo es Netzwerkadaper gibt.
  /// 
  /// DBInit() muss nach dem Laden der Daten aufgerufen werden.
  /// 
  /// </summary>
  [Serializable]
  [DataContract()]
  public sealed class Adapter_RefList : IComparable
  {
    public Adapter_RefList()
    {
      // A new list has a null array, and every method below treats null as "no entries" rather
      // than failing.
      adapters = null;
    }

    [DataMember(Order = 1)]
    public Adapter_Ref[] adapters { get; set; }

    object _SyncRoot;
    /// <summary>
    /// The lock object is created on first use, so one deserialized through the data contract also
    /// gets one.
    /// </summary>
    public object SyncRoot {
      get {
        if ( _SyncRoot == null ) System.Threading.Interlocked.CompareExchange( ref _SyncRoot, new Object(), null );
        return _SyncRoot;
      }
    }

    public override string ToString()
    {
      // Gives for example "Ref=2" followed by the short form of both entries.
      Adapter_Ref[] list = adapters;
      if ( list != null ) return "Ref=" + list.Length.ToString() + Adapter_RefsToStringShort( list );
      return "No entry";
    }

    /// <summary>
    /// Orders lists by comparing their ToString texts, so two lists with equal count and equal
    /// entry texts compare as 0; any other object type sorts before this one.
    /// </summary>
    int IComparable.CompareTo(object obj) {
      Adapter_RefList adapter_reflist = obj as Adapter_RefList;
      if ( adapter_reflist == null ) return 1;

      string s1 = ToString();
      string s2 = adapter_reflist.ToString();

      return s1.CompareTo(s2);
    }

    /// <summary>
    /// Builds one block per entry, such as "ID=&lt;adapter&gt;[&lt;gateway&gt;(init):vis]", writing
    /// "MISSING" for null slots; a null list yields an empty string, not null.
    /// </summary>
    public string Adapter_RefsToStringShort(Adapter_Ref[] list)
    {
      var sb = new StringBuilder();
      string sret = string.Empty;
      if (list != null)
      {
        for ( int no=0; no < list.Length; no++ )
        {
          if ( list[ no ] == null ) { sb.Append( "MISSING" ); continue; }
          // First the Adapter ID
          sb.Append( "ID=" ); sb.Append( list[ no ].DeviceIDAdapterLastSeen_Ref.ToString() ); sb.Append( "[" );
          // Gateway
          sb.Append( list[ no ].GatewayMacAddressLastSeen_Ref.ToString() );
          // "(init)" marks an entry whose initial detection was processed, "(fail)" one that was
          // not.
          sb.Append( list[ no ].WasInitialDetectProcessed ? "(init)" : "(fail)" );
          sb.Append( list[ no ].IPMacVisibilityOnAdapter==Visibility.Detected ? ":vis" :
             list[ no ].IPMacVisibilityOnAdapter==Visibility.Error ? ":err" :
             list[ no ].IPMacVisibilityOnAdapter==Visibility.NotDetected ? ":not" :
             list[ no ].IPMacVisibilityOnAdapter==Visibility.NotInit ? ":init" : "???" );
          sb.Append( "]" );
        }
        sret = sb.ToString();
      }

      return sret;
    }

    /// <summary>
    /// Same walk as the short form, but only adapter IDs and the init marker, read under the lock
    /// so the array cannot be swapped during the loop.
    /// </summary>
    public string Adapter_RefIDsToStringShort()
    {
      var sb = new StringBuilder();
      string sret = string.Empty;
      lock ( SyncRoot )
      {
        if (adapters != null)
        {
          for ( int no=0; no < adapters.Length; no++ )
          {
            if ( adapters[ no ] == null ) { sb.Append( "MISSING" ); continue; }
            // First the Adapter ID
            sb.Append( adapters[ no ].DeviceIDAdapterLastSeen_Ref.ToString() );
            sb.Append( adapters[ no ].WasInitialDetectProcessed ? "(init)" : "(fail)" );
          }
          sret = sb.ToString();
        }
      }

      return sret;
    }

    /// <summary>
    /// Must be called once after loading, before any detection result is applied, because it
    /// discards the visibility that was stored.
    /// </summary>
    public void DBInit()
    {
      lock ( SyncRoot )
      {
        // Wir überprüfen das alle Items ein ordentlicheLänge für 
        // die Schlüsseleinträge haben.
        if ( adapters != null )
        {
          bool faulty = false;
          for ( int no=0; no < adapters.Length; no++ ) { 
            // Every entry is reset, including those after the first faulty one, because the faulty
            // check below skips only the length test.
            adapters[ no ].WasInitialDetectProcessed = false;
            adapters[ no ].IPMacVisibilityOnAdapter = Visibility.NotInit;
            if ( faulty ) continue;
            // An adapter ID shorter than 32 characters counts as invalid; one such entry is enough
            // to trigger the filtering pass.
            if ( adapters[ no ].DeviceIDAdapterLastSeen_Ref.Length < 32 ) faulty = true;
          }
          if ( faulty )
          {
            // Rebuilds the array with only IDs of at least 32 characters, e.g. IDs of lengths 38,
            // 20 and 38 leave two entries in their old order.
            List<Adapter_Ref> valid = new List<Adapter_Ref>();
            foreach ( Adapter_Ref adapter_ref in adapters ){
              if ( adapter_ref.DeviceIDAdapterLastSeen_Ref.Length < 32 ) continue;
              valid.Add( adapter_ref );
            }
            adapters = valid.ToArray();
          }
        }
      }
    }

    /// <summary>
    /// Adds one to ChangesBitMask for each change it makes, so callers can add up changes over
    /// several merges. A null target with a non-null source returns the source itself; two non-null
    /// lists are merged in place into the target.
    /// </summary>
    public static Adapter_RefList MergeAdapter_RefList( Adapter_RefList target, Adapter_RefList source,
      ref int ChangesBitMask )
    {
      if ( target == null )
      {
        if ( source != null ) { target = source; ChangesBitMask = ChangesBitMask + 1; }
        return target;
      }
      if ( source == null ) { target = source; ChangesBitMask = ChangesBitMask + 1; return target; }
      // The counter is raised only when the instance Merge reports a change.
      if ( target.Merge( source ) ) ChangesBitMask = ChangesBitMask + 1;
      return target;
    }


    /// <summary>
    /// Merge Information from another object into this one. Order is mixed side.
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public bool Merge( Adapter_RefList source )
    {
      bool bret = false;
      lock ( SyncRoot )
      {
        if ( source != null )
        {
          // When only one side has an array, the result takes the source side, so a source without
          // entries empties this list.
          if ( source.adapters == null && adapters != null ) { adapters = source.adapters; bret = true; }
          else if ( source.adapters != null && adapters == null ) { adapters = source.adapters; bret = true; }
          else if ( source.adapters != null && adapters != null )
          {
            // Result order: first this list's entries that have a match in source, in this list's
            // order and merged with that match, then source entries with no match here. For
            // example, this [A,B] and source [B,C] give [B merged, C]; A is not kept.
            List<Adapter_Ref> newlist = new List<Adapter_Ref>();
            int cmpret = 0;

            // Wir gehen alle Source und find in der Zielliste den passenden Eintrag und mischen
            // in die Ergebnisliste
            foreach ( Adapter_Ref refa in adapters ) {
              foreach ( Adapter_Ref source_refa in source.adapters ) {
                if ( refa.DBEqual( source_refa ) ) {
                  // Adapter_Ref.Merge returns a non-zero value when it changed something, and only
                  // then is the list marked as changed.
                  cmpret = refa.Merge( source_refa );
                  if ( cmpret != 0 ) bret = true;
                  newlist.Add( refa );
                  // Only the first matching source entry is merged into a given entry.
                  break;
                }
              }
            }
            // An entry dropped from here is a change too.
            if ( newlist.Count != adapters.Length ) bret = true;
            // The second pass adds source entries missing here and reports a change for each, e.g.
            // C in the example above.
            foreach ( Adapter_Ref source_refa in source.adapters ) {
              bool found = false;
              foreach ( Adapter_Ref refa in adapters ) {
                if ( source_refa.DBEqual( refa ) ) { found = true; break; }
              }
              if (! found ) { newlist.Add( source_refa ); bret = true;  }
            }
            // The array is replaced rather than edited, so a copy taken earlier by another holder
            // of the old reference is left as it was.
            adapters = newlist.ToArray();
          }
        }
        else if ( adapters != null ) { adapters = null; bret = true; }
      }
      return bret;
    }

    /// <summary>
    /// THis method has to add the informtion to the network with ADAPTER INDEPENDENT INFORMATION
    /// used for the network change detection. Adapter specific is IP, subnet and Macaddress in addition
    /// to the adapter ID shown in the adapter id list. These informations has to be filled BEFORE calling
    /// this method.
    /// </summary>
    /// <param name="adapterID"></param>
    /// <param name="dateTime"></param>
    /// <param name="visibility"></param>
    public void Add( string adapterID, DateTime dateTime, Visibility visibility,
      string gatewayMacAddress, bool wasInitialDetectProcessed, 
      string macAddressAdapter, string iPAdapter, string subnetAdapter )
    {
      // Replaces the entry for this adapter with a freshly built one at the front of the list, or
      // inserts a new one there when none exists.
      Adapter_Ref found = null;

      lock ( SyncRoot )
      {
        // Wir gehen die Adapter liste durch.
        List<Adapter_Ref> list = new List<Adapter_Ref>();
        bool found_ok = false;
        if ( adapters != null )
        {
          foreach ( Adapter_Ref refentry in adapters )
          {
            // IDs are compared with exact, case-sensitive string equality.
            if ( refentry.DeviceIDAdapterLastSeen_Ref == adapterID )
            {
              // Later entries with the same adapter ID are dropped, since they are neither
              // replaced nor copied; for example [X,A,Y,A] with Add(A) gives [A',X,Y].
              if ( found_ok ) continue;
              found_ok = true;
              // Wir füllen alle Items die wir als Referenz relevant betrachten
              found = new Adapter_Ref( adapterID, dateTime, visibility, gatewayMacAddress,
                wasInitialDetectProcessed, macAddressAdapter, iPAdapter, subnetAdapter );
              // Wir fügen den Eintrag am Anfang dazu, das die Reihenfolge der IPMac gleich bleibt.
              list.Insert( 0, found  ); continue;
            }
            // Entries for other adapters keep their relative order behind the new entry.
            list.Add( refentry );
          }
        }

        // Falls es noch nicht definiert ist.
        if ( found == null )
        {
          found = new Adapter_Ref( adapterID, dateTime, visibility, gatewayMacAddress,
            wasInitialDetectProcessed, macAddressAdapter, iPAdapter, subnetAdapter );
          list.Insert( 0, found );
        }

        adapters = list.ToArray();
      }
      return;
    }

    /// <summary>
    /// Returns the first entry whose adapter ID matches exactly, or null when the array is null or
    /// holds no match.
    /// </summary>
    public Adapter_Ref Find( string adapterID )
    {
      Adapter_Ref result = null;

      lock ( SyncRoot )
      {
        // Wir gehen die Adapter liste durch.
        if ( adapters != null )
        {
          foreach ( Adapter_Ref refentry in adapters )
          {
            if ( refentry.DeviceIDAdapterLastSeen_Ref != adapterID ) continue;

            // Later duplicates are ignored so that the first match wins, the same entry
            // UpdateState changes.
            if ( result != null ) continue;
            result = refentry;
            // kein break oder return da wir alle durchloopen müssen.
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Find locks SyncRoot again inside this lock, which works because Monitor locks can be
    /// re-entered by the same thread.
    /// </summary>
    public bool IsDetectedOnAdapter(string adapterID)
    {
      bool bret = false;
      lock (SyncRoot)
      {
        Adapter_Ref r = Find( adapterID );
        // Any state other than Detected, including NotInit after DBInit, gives false.
        if ( r != null ) bret = Visibility.Detected == r.IPMacVisibilityOnAdapter;
      }
      return bret;
    }

    /// <summary>
    /// Sets the visibility on the first entry for this adapter only; an unknown adapter ID or a
    /// null array leaves the list unchanged and reports nothing.
    /// </summary>
    public void UpdateState(string adapterID, Visibility visibility)
    {
      bool bFoundSomething = false;
      lock (SyncRoot)
      {
        // Wir gehen die Adapter liste durch.
        if (adapters != null )
        {
          foreach ( Adapter_Ref refentry in adapters )
          {
            if ( refentry.DeviceIDAdapterLastSeen_Ref != adapterID ) continue;

            if ( bFoundSomething ) continue;
            bFoundSomething = true;
            // Falls der Adpater im Scope ist, übergeben wir die sichbarkeit
            refentry.IPMacVisibilityOnAdapter = visibility;
            // kein break oder return da wir alle durchloopen müssen.
          }
        }
      }
    }

    /// <summary>
    /// Returns true only when, scanning entries of other adapters in order, one with
    /// WasInitialDetectProcessed set and visibility Detected is reached; a null or empty array
    /// gives false.
    /// </summary>
    public bool IsDetectedStillInList(string excludeadapterID)
    {
      // Dieser Eintrag bestimmt ob der aktuelle Eintrag visible ist, oder nicht in der
      // Liste enthalten ist. Falls einer in einem sichtbaren oder undefinierten Zustand ist,
      // ist das Bit auch noch gesetzt. Das setzen muss von aussen geschehen indem nach diesem
      // Durchlaufen IPMacVisibilityOnAdapter gesetzt wird.
      bool bDefined = true;
      bool bStillDetected = false;
      lock (SyncRoot)
      {
        if ( adapters != null )
        {
          // The array reference is copied once so the loop runs over a single snapshot of the
          // array.
          Adapter_Ref[] refarray = adapters;
          foreach ( Adapter_Ref refentry in refarray )
          {
            // Sich unsers selber müssen wir nicht beachten.
            if ( refentry.DeviceIDAdapterLastSeen_Ref == excludeadapterID ) continue;

            // A processed entry that is not Detected is skipped without changing the result.
            if ( refentry.WasInitialDetectProcessed )
            {
              if ( refentry.IPMacVisibilityOnAdapter != Visibility.Detected ) continue;
              // Ist auf einem anderen Adapter noch definiert
              bStillDetected = true; break;
            }
            else bStillDetected = false;
          }
        }
      }
      if ( ! bStillDetected ) bDefined = false;

      return bDefined;
    }

    /// <summary>
    /// Returns entries of other adapters that finished initial detection and are Detected, in list
    /// order; the result is an empty array, never null, when nothing qualifies.
    /// </summary>
    public Adapter_Ref[] GetDetectedOnAdapter(string excludeadapterID)
    {
      List<Adapter_Ref> detectedList = new List<Adapter_Ref>();
      lock (SyncRoot)
      {
        // Wir gehen die Adapter liste durch.
        if ( adapters != null )
        {
          Adapter_Ref[] refarray = adapters;
          foreach ( Adapter_Ref refentry in refarray )
          {
            if ( refentry.DeviceIDAdapterLastSeen_Ref == excludeadapterID ) continue;
            if ( ! refentry.WasInitialDetectProcessed ) continue;
            if ( refentry.IPMacVisibilityOnAdapter != Visibility.Detected ) continue;

            // detectierten Adapter merken.
            detectedList.Add( refentry );
          }
        }
      }
      return detectedList.ToArray();
    }
  }



  /// <summary>
  /// Class for the network reference. Information defines which networks the gateway
  /// can used per adapter plus the information about detailed state.
  /// </summary>
  [Serializable]
  [DataContract()]
  public sealed class Network_Ref : IDBHelper<Network_Ref>
  {
    /// <summary>
    /// The given time goes into the timestamp for the current state, and the other timestamp gets
    /// the default DateTime; Changes names the timestamp that was set.
    /// </summary>
    public Network_Ref( string gatewayMacAddress, Visibility visibility, DateTime dateTime,
      bool wasInitialDetectProcessed )
    {
      GatewayMac = gatewayMacAddress;
      VisibleState = visibility;
      if ( VisibleState == Visibility.Detected )
      {
        LastChangeToDetected = dateTime;
        LastActiveChangeToNotDetected = new DateTime();
        Changes = IPMacChangeFlags.LastChangeToDetected;
      }
      else {
        LastChangeToDetected = new DateTime();
        LastActiveChangeToNotDetected = dateTime;
        Changes = IPMacChangeFlags.LastActiveChangeToNotDetected;
      }
      LastSeenDateTime = dateTime;
      WasInitialDetectProcessed = wasInitialDetectProcessed;
    }

    /// <summary>
    /// Parameterless constructor for deserialization; GatewayMac starts empty so ToString and
    /// DBEqual have a string to work with.
    /// </summary>
    public Network_Ref()
    {
      GatewayMac = string.Empty;
    }


    [DataMember(Order = 1)]
    public string GatewayMac { get; set; }
    [DataMember(Order = 2)]
    public Visibility VisibleState { get; set; }
    [DataMember(Order = 3)]
    public DateTime LastChangeToDetected { get; set; }
    [DataMember(Order = 4)]
    public DateTime LastActiveChangeToNotDetected { get; set; }
    [DataMember(Order = 5)]
    public IPMacChangeFlags Changes { get; set; }
    [DataMember(Order = 6)]
    public DateTime LastSeenDateTime { get; set; }
    [DataMember(Order = 7)]
    public bool WasInitialDetectProcessed { get; set; }


    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append( GatewayMac );
      sb.Append( ":" ); sb.Append( VisibleState.ToString() );
      sb.Append( "[" );
      // Picks which state-change timestamp to show from the current visibility, then prints time
      // only when it falls on today, otherwise the date.
      DateTime inf = LastActiveChangeToNotDetected; if (VisibleState==Visibility.Detected) inf = LastChangeToDetected;
      if ( DateTime.Today == inf.Date ) sb.Append( inf.ToShortTimeString() );
      else sb.Append( inf.ToShortDateString() );
      sb.Append( "@" );
      if ( DateTime.Today == LastSeenDateTime.Date ) sb.Append( LastSeenDateTime.ToShortTimeString() );
      else sb.Append( LastSeenDateTime.ToShortDateString() );
      sb.Append( WasInitialDetectProcessed ? "(init)" : "(fail)" );

      return sb.ToString();
    }

    /// <summary>
    /// Same values as ToString but with field labels and true/false for the init flag.
    /// </summary>
    public string ToFullString()
    {
      StringBuilder sb = new StringBuilder("Mac=");
      sb.Append( GatewayMac );
      sb.Append( ",Visibility=" ); sb.Append( VisibleState.ToString() );
      sb.Append( ",statechange=" );
      DateTime inf = LastActiveChangeToNotDetected; if (VisibleState==Visibility.Detected) inf = LastChangeToDetected;
      if ( DateTime.Today == inf.Date ) sb.Append( inf.ToShortTimeString() );
      else sb.Append( inf.ToShortDateString() );
      sb.Append( ",last seen=" );
      if ( DateTime.Today == LastSeenDateTime.Date ) sb.Append( LastSeenDateTime.ToShortTimeString() );
      else sb.Append( LastSeenDateTime.ToShortDateString() );
      sb.Append( ",init state = " );
      sb.Append( WasInitialDetectProcessed ? "true" : "false" );

      return sb.ToString();
    }

    /// <summary>
    /// Two records are the same gateway when their MAC texts match ignoring case, or when both are
    /// null; a null record never matches.
    /// </summary>
    public bool DBEqual( Network_Ref source )
    {
      if ( source == null ) return false;
      if ( GatewayMac == null && source.GatewayMac == null ) return true;
      if ( GatewayMac != null && source.GatewayMac == null ) return false;
      if ( GatewayMac == null && source.GatewayMac != null) return false;
      return GatewayMac.Equals( source.GatewayMac, StringComparison.OrdinalIgnoreCase );
    }

    /// <summary>
    /// Merge Information from another object into this one. Order is mixed side.
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public int Merge( Network_Ref source )
    {
      // ret is passed by reference through every CMIOB_BaseOb.Merge call, so it gathers the outcome
      // of all fields, and zero is returned for a null source.
      int ret = 0;
      if ( source == null ) return 0;
      VisibleState = CMIOB_BaseOb.Merge(VisibleState,source.VisibleState, ref ret);
      // Change bits wird neue gesetzt wer sich verändert hat.
      Changes = IPMacChangeFlags.none;
      // The timestamps are compared before Merge combines them, because after that call the old
      // value is gone.
      if ( LastChangeToDetected != source.LastChangeToDetected ) Changes = Changes | IPMacChangeFlags.LastChangeToDetected;
      LastChangeToDetected = CMIOB_BaseOb.Merge(LastChangeToDetected,source.LastChangeToDetected, ref ret);
      if ( LastActiveChangeToNotDetected != source.LastActiveChangeToNotDetected ) Changes = Changes | IPMacChangeFlags.LastActiveChangeToNotDetected;
      LastActiveChangeToNotDetected = CMIOB_BaseOb.Merge(LastActiveChangeToNotDetected,source.LastActiveChangeToNotDetected, ref ret);
      LastSeenDateTime = CMIOB_BaseOb.Merge(LastSeenDateTime,source.LastSeenDateTime, ref ret);
      WasInitialDetectProcessed = CMIOB_BaseOb.Merge(WasInitialDetectProcessed,source.WasInitialDetectProcessed, ref ret);
      return ret;
    }

    /// <summary>
    /// Only a Detected gateway moves to NotDetected and gets this timestamp; NotInit, Error or
    /// NotDetected are left alone.
    /// </summary>
    public void ChangeVisibleState2NotDetect(DateTime timestamp)
    {
      // Wir machen das nur wenn wir erkannt sind.
      Visibility vd = this.VisibleState;
      if ( vd == Visibility.Detected )
      {
        VisibleState = Visibility.NotDetected;
        this.LastActiveChangeToNotDetected = timestamp;
      }
    }
    public void ChangeVisibleState2Detected(DateTime timestamp)
    {
      // Wir machen das nur wenn wir nicht erkannt waren.
      Visibility vd = this.VisibleState;
      // Any state other than Detected, including NotInit and Error, moves to Detected; an already
      // detected gateway keeps its first detection time.
      if ( vd != Visibility.Detected )
      {
        this.VisibleState = Visibility.Detected;
        this.LastChangeToDetected = timestamp;
      }
    }

  }
}
