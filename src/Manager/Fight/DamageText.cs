/*
 * Concrete damage-number item with no behaviour of its own. Positioning, the stacking offset and
 * release all come from UIBaseTextItem.
 */
using App.scripts.Custom.Utility;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Cache;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Spawn;
using App.Scripts.Custom.Utility;
using App.Scripts.Utility;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.Fight
{
    public class DamageText : UIBaseTextItem
    {
    }
}
