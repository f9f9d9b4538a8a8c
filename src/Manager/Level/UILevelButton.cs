/*
 * Shows one stage in the level list in one of three states, Current, Complete or Unlock, each with
 * its own root object and number label. Init derives the state from GameData: no record gives
 * Unlock, a record with zero stars gives Current, and one with stars gives Complete with that many
 * stars lit. Pressing the button opens the confirmation popup only for Current or Complete.
 */
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom._1_Home;
using App.Scripts.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.Level
{
    public class UILevelButton : MonoBehaviour
    {
        private DRLevel DrLevel;
        private LevelState LevelState;

        [SerializeField] private GameObject StageCurrent;
        [SerializeField] private TextMeshProUGUI StageCurrentNumber;
        [SerializeField] private GameObject StageComplete;
        [SerializeField] private TextMeshProUGUI StageCompleteNumber;
        [SerializeField] private GameObject[] Stars;
        [SerializeField] private GameObject StageUnlock;
        [SerializeField] private TextMeshProUGUI StageUnlockNumber;
        [SerializeField] private ButtonBase ButtonBase;

        /// <summary>
        /// For each listed state, exactly one of the three roots is left shown.
        /// </summary>
        private void SetLevelState(LevelState levelState)
        {
            LevelState = levelState;
            switch (levelState)
            {
                case LevelState.Current:
                    StageCurrent.Show();
                    StageComplete.Hide();
                    StageUnlock.Hide();
                    break;

                case LevelState.Complete:
                    StageCurrent.Hide();
                    StageComplete.Show();
                    StageUnlock.Hide();
                    break;

                case LevelState.Unlock:
                    StageCurrent.Hide();
                    StageComplete.Hide();
                    StageUnlock.Show();
                    break;
            }
        }

        public void OpenPopupConfirmLevel()
        {
            // A stage in the Unlock state cannot be picked and gets a toast instead.
            if (LevelState == LevelState.Current || LevelState == LevelState.Complete)
                MonoSingleton<HomeManager>.Instance.PopupConfirmLevel.ShowPopupLevelMode(DrLevel.Number);
            else
                CommonUI.Instance.SetToast("Toast.CanNotChooseUnlockedLevel");
        }

        public void Init(DRLevel drLevel)
        {
            DrLevel = drLevel;
            int levelNumber = drLevel.Number;
            string levelText = levelNumber.ToString();

            // All three labels get the number, so whichever root is shown displays it.
            StageCurrentNumber.text = levelText;
            StageCompleteNumber.text = levelText;
            StageUnlockNumber.text = levelText;
            if (GameData.HasLevel(levelNumber))
            {
                int starCount = GameData.CountLevelStar(drLevel.Number);
                if (starCount == 0)
                {
                    SetLevelState(LevelState.Current);
                }
                else
                {
                    SetLevelState(LevelState.Complete);
                    // Hiding every star first leaves exactly starCount lit even if the button was
                    // shown before. starCount must not exceed Stars.Length; for example, 2 stars
                    // lights Stars[0] and Stars[1].
                    foreach (GameObject star in Stars)
                    {
                        star.Hide();
                    }

                    for (int i = 0; i < starCount; i++)
                    {
                        Stars[i].Show();
                    }
                }
            }
            else
            {
                SetLevelState(LevelState.Unlock);
            }
        }
    }
}
