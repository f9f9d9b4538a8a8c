namespace AnyThinkAds.Api
{
    public interface ATGetUserLocationListener
    {
        /// <summary>
        /// Callback that carries the user location as a plain int.
        /// </summary>
        void didGetUserLocation(int location);
    }
}
