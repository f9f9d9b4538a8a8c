/*
 * Loads the board table and each row's sprite, builds BoardData for the board selected in game
 * data, and passes it to the entity system to show. The shown board sets itself as CurBoard in its
 * own OnShow, and the level-finished handler here releases that board.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Utility;
using MEC;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Board
{
    public class BoardComponent : GFC
    {
        public static BaseBoardEntity CurBoard;

        private static readonly Dictionary<BoardId, Sprite> BoardSprites = new();

        public GameFramework.DataTable.IDataTable<DRBoard> Table;

        private readonly GameFramework.Resource.LoadAssetCallbacks loadAssetCallbacks =
            new(LoadAssetSuccessCallback);

        protected override void OnPreloadComplete()
        {
            Table = GameRoot.DataTable.GetDataTable<DRBoard>();

            LevelComponent.OnLevelFinished += OnLevelFinished;

            // Sprites load one per frame in the background, so GetBoardSkinSprite throws for a
            // board whose sprite is not loaded yet.
            Timing.RunCoroutine(LoadSprites());
        }

        private void OnLevelFinished()
        {
            CurBoard.Release();
        }

        private IEnumerator<float> LoadSprites()
        {
            var assetType = typeof(Sprite);
            foreach (var entity in Table)
            {
                GameRoot.Resource.LoadAsset(entity.SpritePath, assetType, loadAssetCallbacks, entity);
                yield return float.NegativeInfinity;
            }
        }

        /// <summary>
        /// Keys the sprite by the row's id. Dictionary.Add throws if that id is already present,
        /// and an asset that is not a Sprite is stored as null.
        /// </summary>
        private static void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userdata)
        {
            var entity = (DRBoard)userdata;
            BoardSprites.Add((BoardId)entity.Id, asset as Sprite);
        }

        private async Task<BaseBoardEntity> AwaitShowBoard(BoardId boardId)
        {
            return await GameRoot.Entity.AwaitShowBoard(AcquireData(boardId, new Vector3(0f, -3.2f, 0f)));
        }

        public async Task<BaseBoardEntity> AwaitShowBoard() => await AwaitShowBoard((BoardId)Common.Data.GameData.SelectBoardId);

        public void ShowBoard() => ShowBoard((BoardId)Common.Data.GameData.SelectBoardId);

        private void ShowBoard(BoardId boardId)
        {
            GameRoot.Entity.ShowBoard(AcquireData(boardId, new Vector3(0f, -3.2f, 0f)));
        }

        /// <summary>
        /// Looks the row up with the enum value as its id. Sets the fixed start position, the
        /// prefab path and the entity type resolved from its name; that type is null if the name
        /// does not resolve.
        /// </summary>
        private BoardData AcquireData(BoardId boardId, Vector3 position)
        {
            var     boardEntity    = Table[(int)boardId];
            BoardData boardData = EntityData.Acquire<BoardData>();
            boardData.EntityBoard = boardEntity;
            boardData.Position    = position;
            boardData.EntityPath  = boardEntity.EntityPath;
            boardData.EntityType  = System.Type.GetType(boardEntity.EntityType);
            return boardData;
        }

        public Sprite GetBoardSkinSprite(BoardId boardId)
        {
            return BoardSprites[boardId];
        }
    }
}
