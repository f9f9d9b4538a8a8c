using System;

namespace AnyThinkAds.Api
{
    public interface ATSDKInitListener
    {
        //implement in derived classes  
        void initSuccess();
        /// <summary>
        /// The only failure detail passed back is the message string.
        /// </summary>
        void initFail(String message);
    }
}
