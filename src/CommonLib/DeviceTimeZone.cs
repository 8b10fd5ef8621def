/*
 * Gives time zones value semantics. Copy makes an independent instance, and Equals and both
 * operators compare the two fields. GetHashCode combines the same fields, so equal zones hash
 * alike, as dictionary and set keys require.
 */
using System;

namespace CommonLib
{
    // A device's time zone, compared by value: its name and its UTC offset in minutes.
    public class DeviceTimeZone
    {
        public string m_strName = "";
        public int m_nUtcOffset = 0;

        /// <summary>
        /// The string is immutable and the offset is a value, so the copy shares nothing mutable
        /// with the original.
        /// </summary>
        public DeviceTimeZone Copy()
        {
            return new DeviceTimeZone { m_strName = m_strName, m_nUtcOffset = m_nUtcOffset };
        }

        public override bool Equals(object obj)
        {
            DeviceTimeZone other = obj as DeviceTimeZone;
            // as yields null for a null or non-DeviceTimeZone argument, so Equals returns false
            // instead of throwing.
            return !ReferenceEquals(other, null) && m_strName == other.m_strName && m_nUtcOffset == other.m_nUtcOffset;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(m_strName, m_nUtcOffset);
        }

        public static bool operator ==(DeviceTimeZone left, DeviceTimeZone right)
        {
            // Two nulls are equal, and null never equals a zone; otherwise Equals decides, so two
            // separate ("UTC", 0) objects compare equal.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(DeviceTimeZone left, DeviceTimeZone right)
        {
            return !(left == right);
        }
    }
}
