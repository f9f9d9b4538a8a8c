/*
 * Receives the ad SDK's initialization result. Only success reaches the TopOnAdvertising passed to
 * the constructor, which is told the ad client is ready; a failure is only logged.
 */
using AnyThinkAds.Api;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Mobile.Ad
{
    public class InitListener : ATSDKInitListener
    {
        private TopOnAdvertising Advertising;
        public InitListener(TopOnAdvertising advertising)
        {
            Advertising = advertising;
        }
        public void initSuccess()
        {
            Debug.Log("Developer Develop callback SDK initSuccess");
            Advertising.InitAdClientCompleted();
        }

        public void initFail(string msg)
        {
            Debug.Log("Developer callback SDK initFail:" + msg);
        }
    }
}
