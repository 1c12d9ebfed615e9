/// <summary>
/// Converts a team's business start and end, each a day plus a time of day, into seconds counted
/// from the start of the week.
/// </summary>
public class TeamTimeInfo
{
    public Evtaria.Models.Teams.TeamBusinessTimeInfo TeamInfo { get; set; }

    public TeamTimeInfo(Evtaria.Models.Teams.TeamBusinessTimeInfo teamInfo)
    {
        TeamInfo = teamInfo;
    }

    public int WeekTimeStart {
        get {
            // A day value of 1 gives offset 0, so day 2 at 08:30 gives 86400 + 30600 = 117000.
            return (((int)TeamInfo.DayStart - 1) * 24 * 60 * 60) + ((int)TeamInfo.TimeStart.TotalSeconds);
        }
    }
    public int WeekTimeEnd
    {
        get
        {
            return (((int)TeamInfo.DayEnd - 1) * 24 * 60 * 60) + ((int)TeamInfo.TimeEnd.TotalSeconds);
        }
    }
}
