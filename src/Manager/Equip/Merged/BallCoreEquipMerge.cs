/*
 * Declares an ability callback whose bool says whether the ability is being added.
 */
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Utility;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    public delegate void Ability(bool isAdd);
}
