using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib.Channels;
using CommonLib.Channels.Entities;

namespace DataCenterLib
{
    public class DataCenter
    {
        protected SortedList<Guid, BaseUnit> m_lstChannel = new SortedList<Guid, BaseUnit>();
        protected SortedList<Guid, BaseEntity> m_lstEntity = new SortedList<Guid, BaseEntity>();

        public virtual void AddChannel(ref BaseUnit unit)
        {
            //camera code reads every stored camera as CameraEx
            Camera camera = unit as Camera;
            if (camera != null && !(camera is CameraEx))
            {
                unit = new CameraEx(camera);
            }
            lock (m_lstChannel)
            {
                m_lstChannel[unit.Uuid] = unit;
            }
        }

        public virtual void UpdateChannel(BaseUnit unit)
        {
            lock (m_lstChannel)
            {
                m_lstChannel[unit.Uuid] = unit;
            }
        }

        public virtual void DeleteChannel(Guid uuid)
        {
            lock (m_lstChannel)
            {
                m_lstChannel.Remove(uuid);
            }
        }

        public BaseUnit GetChannel(Guid uuid)
        {
            BaseUnit unit = null;
            lock (m_lstChannel)
            {
                m_lstChannel.TryGetValue(uuid, out unit);
            }
            return unit;
        }

        public List<BaseUnit> GetAllChannelList()
        {
            lock (m_lstChannel)
            {
                return m_lstChannel.Values.ToList();
            }
        }

        public void GetSubChannels(Guid uuid, ref List<BaseUnit> lstChannel)
        {
            lock (m_lstChannel)
            {
                lstChannel.AddRange(m_lstChannel.Values.Where(obj => obj.ParentUuid == uuid));
            }
        }

        public virtual void AddEntity(ref BaseEntity entity)
        {
            lock (m_lstEntity)
            {
                m_lstEntity[entity.Uuid] = entity;
            }
        }

        public virtual void UpdateEntity(BaseEntity entity)
        {
            lock (m_lstEntity)
            {
                m_lstEntity[entity.Uuid] = entity;
            }
        }

        public virtual void DeleteEntity(Guid uuid)
        {
            lock (m_lstEntity)
            {
                m_lstEntity.Remove(uuid);
            }
        }

        public BaseEntity GetEntity(Guid uuid)
        {
            BaseEntity entity = null;
            lock (m_lstEntity)
            {
                m_lstEntity.TryGetValue(uuid, out entity);
            }
            return entity;
        }
    }
}
