/*
 * Board identifiers, explicitly numbered 1 to 7, and the three states a board can be in.
 */
using UnityEngine;

namespace App.Scripts.Custom.Manager.Board
{
    public enum BoardId
    {
        Basic = 1,
        Damage = 2,
        Critical = 3,
        Size = 4,
        Bullet = 5,
        Missile = 6,
        Lightning = 7,
    }

    public enum BoardState
    {
        Normal,
        Pop,
        Push,
    }
}
