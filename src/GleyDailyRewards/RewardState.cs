/*
 * Declares a click callback that carries calendar day properties, and the four states of a reward.
 */
namespace GleyDailyRewards
{
    public delegate void OnRewardCalendarClick(CalendarDayProperties rewardInfo);

    public enum RewardState
    {
        Claimed,
        Current,
        Available,
        Locked,
    }
}
