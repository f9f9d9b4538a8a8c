/*
 * Distinguishes the two item kinds that can be gotten: coin and gem.
 */
using DG.Tweening;
using App.Scripts.Custom.Manager.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Common.UI
{
    public enum ItemGetType
    {
        Coin,
        Gem,
    }
}
