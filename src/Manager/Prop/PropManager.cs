/*
 * Declares the delegate type for saver-board hit notifications; its single bool parameter is
 * isGenByEquip.
 */
using App.Scripts.Custom._2_Play;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Data;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Utility;
using GameFramework;
using QFSW.QC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop
{
    public delegate void OnSaverBoardHit(bool isGenByEquip);
}
