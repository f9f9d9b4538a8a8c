/*
 * Chooses which save the game uses. A tourist sign-in initializes settings under the fixed id "0".
 * A platform sign-in authenticates Social.localUser and uses its id. Either path also records the
 * user mode in PlayManager, and a failed authentication changes neither.
 */
using System;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Player;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Mobile
{
    public class GameServicesComponent : GFC
    {
        public void TouristSignIn()
        {
            GameData.InitSettings("0");
            PlayManager.UserMode = UserMode.TouristUser;
        }

        /// <summary>
        /// Signs in through the platform's game service; the save is keyed by the player's id.
        /// </summary>
        public void GoogleSignIn(Action onSuccess, Action onFailure)
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    // Settings are initialized before onSuccess runs, so the callback already sees
                    // the signed-in player's save.
                    GameData.InitSettings(Social.localUser.id);
                    PlayManager.UserMode = UserMode.GoogleUser;
                    onSuccess?.Invoke();
                }
                else
                {
                    onFailure?.Invoke();
                }
            });
        }
    }
}
