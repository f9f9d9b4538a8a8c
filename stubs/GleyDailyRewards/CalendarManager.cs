// Stand-in for Gley Daily Rewards (outside library, not served by NuGet): a calendar with no screen that logs and keeps whether it is shown.
using UnityEngine;

namespace GleyDailyRewards
{
    public class CalendarManager
    {
        private static CalendarManager instance;

        static CalendarManager()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        public static CalendarManager Instance => instance ??= new CalendarManager();

        /// <summary>Stand-in only: true once ShowCalendar has been called.</summary>
        public bool IsShown { get; private set; }

        /// <summary>Opens the daily reward calendar.</summary>
        public void ShowCalendar()
        {
            IsShown = true;
            Debug.Log("[DailyRewards] Calendar shown");
        }
    }

    /// <summary>One day of the calendar; src only names it (in its OnRewardCalendarClick delegate).</summary>
    public class CalendarDayProperties
    {
    }
}
