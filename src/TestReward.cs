/*
 * Logs calendar button clicks with the day and reward value. ShowCalendar opens the daily rewards
 * calendar through the shared CalendarManager instance.
 */
using App.Scripts.Utility;
using GleyDailyRewards;
using UnityEngine;

public class TestReward : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    void CalendarButtonClicked(int dayNumber, int rewardValue, Sprite rewardSprite)
    {
        Debug.Log("Click " + dayNumber + " " + rewardValue);
    }

    public void ShowCalendar()
    {
        CalendarManager.Instance.ShowCalendar();
    }
}
