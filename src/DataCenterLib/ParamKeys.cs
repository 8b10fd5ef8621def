/*
 * Holds shared string constants: a component name, keys for temporary parameters and one general
 * parameter key.
 */
namespace DataCenterLib
{
    public class NAME_DEFINE
    {
        public static readonly string MEDIA_GATEWAY = "MediaGateway";
    }

    /// <summary>
    /// Each key's text equals its field name, so a stored key reads the same as the constant that
    /// produced it.
    /// </summary>
    public class TEMP_PARAM_KEY
    {
        public static readonly string OID = "OID";
        public static readonly string PARENT_OID = "PARENT_OID";
        public static readonly string LICENSE_KEY = "LICENSE_KEY";
        public static readonly string EVENT_REC_ON = "EVENT_REC_ON";
        public static readonly string DELETE_REC_DATA = "DELETE_REC_DATA";
        public static readonly string FORCED_CONNECT = "FORCED_CONNECT";
        public static readonly string LICENSE_FEATURE_ID = "LICENSE_FEATURE_ID";
    }

    public class PARAM_KEY
    {
        public static readonly string SM_UPDATE_CHECK = "SM_UPDATE_CHECK";
    }
}
