namespace App.Scripts.Custom.Common.Entity
{
    /// <summary>
    /// Serial entity ids: each show gets the next one.
    /// </summary>
    public static class EntitySerialId
    {
        private static int s_SerialId;

        public static int Next()
        {
            return ++s_SerialId;
        }
    }
}
