/*
 * Shows the maximum and current brick counts for infinite mode as plain integer text in two
 * TextMeshPro fields, each updated by its own method.
 */
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom._2_Play.UI
{
    public class InfiniteBar : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI TextMaxCount;

        [SerializeField]
        private TextMeshProUGUI TextCurCount;
        
        public void UpdateMaxCount(int infiniteMaxBrickCount)
        {
            TextMaxCount.text = infiniteMaxBrickCount.ToString();
        }

        public void UpdateCurCount(int infiniteCurBrickCount)
        {
            TextCurCount.text = infiniteCurBrickCount.ToString();
        }
    }
}
