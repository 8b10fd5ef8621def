/*
 * Keeps per-unit status records in a map keyed by unit Guid and guarded by a lock. Each record
 * holds tick counters, a parent Guid and a list of session IDs. AddStatus inserts a new record;
 * when the Guid is already stored, it copies only the counters into the existing record, so
 * references to that object stay valid. Records can be removed one at a time, all together, or by
 * parent Guid, and a session ID can be removed from every record's list. Monitor locks are
 * re-entrant, so methods that hold the map's lock can call other locking methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataCenterLib
{
	/// <summary>
	/// Each record guards its session-ID list by locking the list object itself.
	/// </summary>
	public class UnitStatus
	{
		public Guid m_ParantUuid = Guid.Empty;
		public Guid m_Uuid = Guid.Empty;

		public uint m_nDefocusTick = 0;
		public uint m_nMotionTick = 0;
		public uint m_nVideoLossTick = 0;
		public uint m_nAlarmTick = 0;
		public uint m_nIVTick = 0;
		public uint m_nAudioDetect = 0;
		public uint m_nAudioAnalyticsTick = 0;
		public uint m_nFogDetect = 0;
		public List<uint> m_lstAutoAbsPtzSessID = new List<uint>();

		public void AddAutoAbsPtz(uint nSessID)
		{
			lock(m_lstAutoAbsPtzSessID)
			{
				// The membership check runs inside the same lock as the add, so concurrent adds of
				// one ID leave a single entry.
				if(IsMemberAutoAbsPtz(nSessID))
					return;
				m_lstAutoAbsPtzSessID.Add(nSessID);
			}
		}
		public bool IsMemberAutoAbsPtz(uint nSessID)
		{
			lock(m_lstAutoAbsPtzSessID)
			{
				foreach (uint nID in m_lstAutoAbsPtzSessID)
				{
					if(nSessID == nID)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Only the first matching entry is removed; IDs added through AddAutoAbsPtz are unique, so
		/// that is the only one.
		/// </summary>
		public void RemoveAutoAbsPtz(uint nSessID)
		{
			int i;
			uint nID;
			lock(m_lstAutoAbsPtzSessID)
			{
				for (i = 0; i < m_lstAutoAbsPtzSessID.Count; ++i)
				{
					nID = m_lstAutoAbsPtzSessID[i];
					if(nSessID == nID)
					{
						m_lstAutoAbsPtzSessID.RemoveAt(i);
						return;
					}
				}
			}
		}
	}

	public class UnitStatusCenter
	{
		protected SortedList<Guid, UnitStatus> m_lstUnitStatus = new SortedList<Guid, UnitStatus>();

		public UnitStatusCenter()
		{

		}
		~UnitStatusCenter()
		{
			if(m_lstUnitStatus != null)
				ClearAllStatus();
		}

		public void AddStatus(UnitStatus status)
		{
			UnitStatus oldStatus;
			lock (m_lstUnitStatus)
			{
				oldStatus = GetStatus(status.m_Uuid);
				if (oldStatus != null)
				{
					UpdateStatus(status);
				}
				else
				{
					m_lstUnitStatus.Add(status.m_Uuid, status);
				}
			}
		}

		/// <summary>
		/// Copies the eight counters onto the stored record and keeps its Uuid, parent Guid and
		/// session list. An unknown Guid is ignored.
		/// </summary>
		public void UpdateStatus(UnitStatus Status)
		{
			UnitStatus prevStatus;
			lock(m_lstUnitStatus)
			{
				prevStatus = GetStatus(Status.m_Uuid);
				if(prevStatus != null)
				{
					prevStatus.m_nDefocusTick = Status.m_nDefocusTick;
					prevStatus.m_nMotionTick = Status.m_nMotionTick;
					prevStatus.m_nVideoLossTick = Status.m_nVideoLossTick;
					prevStatus.m_nAlarmTick = Status.m_nAlarmTick;
					prevStatus.m_nAudioDetect = Status.m_nAudioDetect;
					prevStatus.m_nIVTick = Status.m_nIVTick;
					prevStatus.m_nFogDetect = Status.m_nFogDetect;
					prevStatus.m_nAudioAnalyticsTick = Status.m_nAudioAnalyticsTick;
					
				}
			}
		}

		public UnitStatus GetStatus(Guid uuid)
		{
			UnitStatus status = null;
			lock(m_lstUnitStatus)
			{
				m_lstUnitStatus.TryGetValue(uuid, out status);
			}
			return status;
		}

		public void DeleteStatusByParant(Guid parantUuid)
		{
			List<UnitStatus> lst;
			lock(m_lstUnitStatus)
			{
				// ToList collects the matches before any removal, because removing from the
				// SortedList while enumerating it would throw.
				lst = (from kv in m_lstUnitStatus where kv.Value.m_ParantUuid == parantUuid select kv.Value).ToList();
				foreach(UnitStatus u in lst)
				{
					m_lstUnitStatus.Remove(u.m_Uuid);
				}
			}
		}

		public void DeleteStatus(Guid uuid)
		{
			lock(m_lstUnitStatus)
			{
				m_lstUnitStatus.Remove(uuid);
			}
		}

		public void DeleteStatusWithSessID(uint nSessID)
		{
			int i;
			lock (m_lstUnitStatus)
			{
				foreach (UnitStatus u in m_lstUnitStatus.Values.ToList())
				{
					for (i = 0; i < u.m_lstAutoAbsPtzSessID.Count; ++i)
					{
						if(nSessID == u.m_lstAutoAbsPtzSessID[i])
						{
							// The loop breaks right after the removal because the list has just
							// shrunk. This call takes the record's lock while the map lock is
							// still held.
							u.RemoveAutoAbsPtz(nSessID);
							break;
						}
					}
				}
			}
		}
		
		public List<UnitStatus> GetStatusList()
		{
			return m_lstUnitStatus.Values.ToList();
		}

		public void ClearAllStatus()
		{
			lock(m_lstUnitStatus)
			{
				m_lstUnitStatus.Clear();
			}
		}
	}
}
