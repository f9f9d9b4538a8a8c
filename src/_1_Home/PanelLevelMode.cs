/*
 * Builds the list of level-mode buttons once and switches the game mode and the wealth display as
 * the panel opens and closes. SetData makes sure GameData has level data, then creates one
 * UILevelButton under UILevelItemParent for each row of GameRoot.Level.TableLevel. IsInit stops a
 * second build. Open sets GameManager.Mode to LevelMode and hides UIWealth, and Close shows it
 * again.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Utility;
using UnityEngine;
using UnityEngine.Serialization;

namespace App.Scripts.Custom._1_Home
{
    public class PanelLevelMode : PanelBase
    {
        [SerializeField]
        private Transform UILevelItemParent;
        
        [SerializeField]
        private GameObject uiLevelButtonPrefab;
        
        private List<UILevelButton> UILevelItems = new List<UILevelButton>();

        public override void SetData()
        {
            if (IsInit) return;

            IsInit = true;
            
            // InitLevel is skipped once IsLevelInit reports level data, and it runs before any
            // button's Init.
            if (!GameData.IsLevelInit())
            {
                GameData.InitLevel();
            }
            
            foreach (var drLevel in GameRoot.Level.TableLevel)
            {
                var uiLevelButton = Instantiate(uiLevelButtonPrefab, UILevelItemParent).GetComponent<UILevelButton>();
                uiLevelButton.Init(drLevel); 
                uiLevelButton.Show();
                
                UILevelItems.Add(uiLevelButton);
            }
        }

        public override void Open()
        {
            base.Open();

            // This runs on every Open, so LevelMode replaces whatever mode was set before, even
            // when the buttons already exist.
            GameManager.Mode = GameMode.LevelMode;
            MonoSingleton<PlayManager>.Instance.CommonUI.UIWealth.Hide();
        }

        public override void Close()
        {
            base.Close();
            
            MonoSingleton<PlayManager>.Instance.CommonUI.UIWealth.Show();
        }
    }
}
