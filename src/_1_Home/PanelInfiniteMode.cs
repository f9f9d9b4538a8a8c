/*
 * Builds the list of infinite-mode level buttons once and switches the game mode and the wealth
 * display as the panel opens and closes. SetData creates one UIInfiniteLevelButton under
 * UIInfiniteLevelParent for each row of GameRoot.Level.TableInfinite. IsInit makes any later call
 * return at once. Open sets GameManager.Mode to InfiniteMode and hides UIWealth, and Close shows
 * it again.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Utility;
using UnityEngine;

namespace App.Scripts.Custom._1_Home
{
    public class PanelInfiniteMode : PanelBase
    {
        [SerializeField]
        private Transform UIInfiniteLevelParent;
        
        [SerializeField]
        private GameObject uiInfiniteLevelButtonPrefab;
        
        private List<UIInfiniteLevelButton> UIInfiniteLevelButtons = new List<UIInfiniteLevelButton>();

        public override void SetData()
        {
            if (IsInit) return;

            IsInit = true;
            
            foreach (var drInfinite in GameRoot.Level.TableInfinite)
            {
                var uiLevelButton = Instantiate(uiInfiniteLevelButtonPrefab, UIInfiniteLevelParent).GetComponent<UIInfiniteLevelButton>();
                uiLevelButton.Init(drInfinite); 
                uiLevelButton.Show();
                
                UIInfiniteLevelButtons.Add(uiLevelButton);
            }
        }

        public override void Open()
        {
            base.Open();

            // The mode is set on every Open and not in SetData, so it is set again on each entry
            // even though the buttons are built only once.
            GameManager.Mode = GameMode.InfiniteMode;
            MonoSingleton<PlayManager>.Instance.CommonUI.UIWealth.Hide();
        }
        
        public override void Close()
        {
            base.Close();
            
            MonoSingleton<PlayManager>.Instance.CommonUI.UIWealth.Show();
        }
    }
}
