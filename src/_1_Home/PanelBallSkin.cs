/*
 * Builds a skin-selection panel with one item per ball row and one per board row from the game
 * tables, each item initialised with a BallSkinData record. SetData fills both lists once, keys
 * each item by its id, then selects the items that match the saved ball and board choices. Each
 * time the object is enabled, a coroutine rebuilds the layout of each listed fitter, one per
 * frame.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.DR;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Game.Event;
using MEC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom._1_Home
{
    /// <summary>
    /// Holds either a ball entry or a board entry; IsBall tells which group of fields the
    /// constructor filled.
    /// </summary>
    [System.Serializable]
    public class BallSkinData
    {
        public DRBall DrBall;
        public BallEnum BallEnum;
        public DRBoard DrBoard;
        public BoardId BoardId;
        public bool IsUnlock;
        public string ItemName;
        public CostType CostType;
        public int Cost;
        public bool IsBall;

        /// <summary>
        /// Ball form: the board fields keep their default values, and IsUnlock stays false because
        /// neither constructor sets it.
        /// </summary>
        public BallSkinData(DRBall drBall, BallEnum ballEnum, string itemName, CostType costType, int cost)
        {
            DrBall = drBall;
            BallEnum = ballEnum;
            ItemName = itemName;
            CostType = costType;
            Cost = cost;
            IsBall = true;
        }

        /// <summary>
        /// Board form: the ball fields keep their defaults and IsBall is false.
        /// </summary>
        public BallSkinData(DRBoard drBoard, BoardId boardId, string itemName, CostType costType, int cost)
        {
            DrBoard = drBoard;
            BoardId = boardId;
            ItemName = itemName;
            CostType = costType;
            Cost = cost;
            IsBall = false;
        }
    }

    public class PanelBallSkin : PanelBase
    {
        public GameObject BallItemPrefab;
        public GameObject BoardItemPrefab;
        public Transform BallItemParent;
        public Transform BoardItemParent;
        public PanelBallSkinItem SelectedBallItem;
        public PanelBallSkinItem SelectedBoardItem;
        
        public ContentSizeFitter[] ContentSizeFitters;
        
        private readonly Dictionary<BallEnum, PanelBallSkinItem> BallItemMap = new ();
        private readonly Dictionary<BoardId, PanelBallSkinItem> BoardItemMap = new ();
        
        private bool isInit;

        public override void SetData()
        {
            // Later calls return at once, so items are not instantiated again and the dictionaries
            // are not re-added to.
            if (isInit)
            {
                return;
            }

            foreach (DRBall row in GameRoot.Ball.Table)
            {
                var panelBallSkinItem = Instantiate(BallItemPrefab, BallItemParent, false).GetComponent<PanelBallSkinItem>();

                BallEnum skinId = (BallEnum)row.Id;
                
                panelBallSkinItem.imageBall.sprite = GameRoot.Ball.GetBallSkinSprite(skinId);
                
                BallSkinData ballSkinData = new BallSkinData(row, skinId, row.EntityName, (CostType)row.CostType, row.Cost);
                
                panelBallSkinItem.Init(ballSkinData);
                
                // Dictionary.Add throws if two table rows share an id.
                BallItemMap.Add(skinId, panelBallSkinItem);
            }
            
            foreach (DRBoard row in GameRoot.Board.Table)
            {
                var panelBallSkinItem = Instantiate(BoardItemPrefab, BoardItemParent, false).GetComponent<PanelBallSkinItem>();
                
                BoardId skinId = (BoardId)row.Id;
                
                panelBallSkinItem.imageBall.sprite = GameRoot.Board.GetBoardSkinSprite(skinId);
                
                BallSkinData ballSkinData = new BallSkinData(row, skinId, row.EntityName, (CostType)row.CostType, row.Cost);
                
                panelBallSkinItem.Init(ballSkinData);
                
                BoardItemMap.Add(skinId, panelBallSkinItem);
            }
            
            // Both maps must already be filled; the indexer throws KeyNotFoundException if the
            // saved id has no matching row.
            BallItemMap[(BallEnum)GameData.SelectBallId].Select();
            BoardItemMap[(BoardId)GameData.SelectBoardId].Select();
            
            // The flag is set only after both lists are built and selected.
            isInit = true;
        }
        
        private void OnEnable()
        {
            // MEC runs the coroutine, so each enable starts a new layout pass.
            Timing.RunCoroutine(Refresh());
        }

        private IEnumerator<float> Refresh()
        {
            foreach (var content in ContentSizeFitters)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
                // Waiting one frame after each rebuild spreads the work across frames, so three
                // fitters finish on the third frame.
                yield return Timing.WaitForOneFrame;
            }
        }
    }
}
