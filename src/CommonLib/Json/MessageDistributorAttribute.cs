/*
 * Defines an attribute that can be placed only on properties and takes a MessageType argument.
 */
using System;

namespace CommonLib.Json
{
    public enum MessageType
    {
        TYPE
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class MessageDistributorAttribute : Attribute
    {
        public MessageDistributorAttribute(MessageType type)
        {
        }
    }
}
