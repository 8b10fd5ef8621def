/*
 * Holds a unit's address list. IsChanged compares two lists position by position, Copy produces a
 * deep copy, and ContainAddress searches for one entry. All three match entries by address type,
 * string and port through IsSameAddress.
 */
using System.Collections.Generic;

namespace CommonLib
{
    public class AddressInfo
    {
        public ADDRESS_TYPE m_AddressType = ADDRESS_TYPE.IPV4;
        public string m_strAddress = "";
        public ushort m_nPort = 0;
    }

    public class NetworkInfo
    {
        public List<AddressInfo> m_lstAddress = new List<AddressInfo>();

        public bool IsChanged(NetworkInfo other)
        {
            // A count difference returns before any entry is read. Order matters, so [A, B]
            // against [B, A] counts as changed. other must not be null.
            if (m_lstAddress.Count != other.m_lstAddress.Count)
                return true;

            for (int i = 0; i < m_lstAddress.Count; ++i)
            {
                AddressInfo address = other.m_lstAddress[i];
                if (!IsSameAddress(m_lstAddress[i], address.m_AddressType, address.m_strAddress, address.m_nPort))
                    return true;
            }
            return false;
        }

        public NetworkInfo Copy()
        {
            NetworkInfo info = new NetworkInfo();
            foreach (AddressInfo address in m_lstAddress)
            {
                // New AddressInfo objects, so editing the copy's entries leaves the original
                // untouched.
                info.m_lstAddress.Add(new AddressInfo { m_AddressType = address.m_AddressType, m_strAddress = address.m_strAddress, m_nPort = address.m_nPort });
            }
            return info;
        }

        public bool ContainAddress(ADDRESS_TYPE nAddressType, string strAddress, ushort nPort)
        {
            // True as soon as any entry matches; an empty list gives false.
            return m_lstAddress.Exists(obj => IsSameAddress(obj, nAddressType, strAddress, nPort));
        }

        private static bool IsSameAddress(AddressInfo address, ADDRESS_TYPE nAddressType, string strAddress, ushort nPort)
        {
            // String == is ordinal and case-sensitive, so "::A" and "::a" count as different
            // addresses.
            return address.m_AddressType == nAddressType && address.m_strAddress == strAddress && address.m_nPort == nPort;
        }
    }
}
