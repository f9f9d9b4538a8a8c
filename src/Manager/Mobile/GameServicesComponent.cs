using System;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Player;

namespace App.Scripts.Custom.Manager.Mobile
{
    public class GameServicesComponent : GFC
    {
        /// <summary>
        /// Guest sign-in uses the fixed settings key "0" for every guest and marks the player as a
        /// tourist user.
        /// </summary>
        public void TouristSignIn()
        {
            GameData.InitSettings("0");
            PlayManager.UserMode = UserMode.TouristUser;
        }

        public void GoogleSignIn(Action onSuccess, Action onFailure)
        {
            
        }
    }
}
