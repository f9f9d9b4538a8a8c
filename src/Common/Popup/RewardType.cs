/*
 * Enumerates reward kinds: energy, coin, gem, experience, prop and equip.
 */
using DanielLochner.Assets.SimpleScrollSnap;
using UnityEngine.UI;

namespace App.Scripts.Custom.Common.Popup
{
    public enum RewardType
    {
        Energy,
        Coin,
        Gem,
        Experience,
        Prop,
        Equip,
    }
}
