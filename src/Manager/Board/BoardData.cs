/*
 * Entity data plus the board table row whose id selects the board's stats.
 */
using System;

namespace App.Scripts.Custom.Manager.Board
{
    [Serializable]
    public class BoardData : EntityData
    {
        public DRBoard EntityBoard { get; set; }
    }
}
