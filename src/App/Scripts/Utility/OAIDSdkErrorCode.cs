/*
 * Error codes for OAID SDK initialization; the values are consecutive, from the INIT_ERROR_BEGIN
 * marker at 1008610 up to 1008615.
 */
namespace App.Scripts.Utility
{
    public enum OAIDSdkErrorCode
    {
        INIT_ERROR_BEGIN = 1008610,
        INIT_ERROR_MANUFACTURER_NO_SUPPORT = 1008611,
        INIT_ERROR_DEVICE_NO_SUPPORT = 1008612,
        INIT_ERROR_LOAD_CONFIG_FILE = 1008613,
        INIT_ERROR_RESULT_DELAY = 1008614,
        INIT_HELPER_CALL_ERROR = 1008615,
    }
}
