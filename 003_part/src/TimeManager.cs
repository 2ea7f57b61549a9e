/*
 * Static clock helpers keep an offset between server and local time, apply it to the current time,
 * and convert between Unix-epoch seconds and DateTime values or formatted strings.
 */
using System;

internal class TimeManager
{
    private static readonly DateTime s_PrivateTime = new DateTime(
            1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    // 服务器与本地时间的偏移值
    private static TimeSpan s_ServerTime;

    /// <summary>
    /// Stores server time minus local UTC now. For example, if the server's seconds are 90 ahead of
    /// the local epoch seconds, Now and UtcNow later run 90 seconds ahead; until this is called the
    /// offset is zero.
    /// </summary>
    public static void SetServerTime(int t)
    {
        DateTime dt = s_PrivateTime.AddSeconds(t);
        DateTime now = System.DateTime.UtcNow;
        s_ServerTime = dt.Subtract(now);
    }

    /// <summary>
    /// 根据秒数由1970年起始时间生成本地时间
    /// </summary>
    public static DateTime CreateDateTime(int nSecond)
    {
        DateTime cuTime = s_PrivateTime.AddSeconds(nSecond);
        return cuTime.ToLocalTime();
    }

    public static DateTime Now
    {
        get
        {
            // Local clock shifted by the server offset; the string helpers below read the raw
            // local clock and ignore the offset.
            DateTime dt = DateTime.Now;
            dt = dt.Add(s_ServerTime);
            return dt;
        }
    }
    public static DateTime FixByServerTime(DateTime t)
    {
        DateTime dt = t.Add(s_ServerTime);
        return dt;
    }
    public static DateTime UtcNow
    {
        get
        {
            DateTime dt = DateTime.UtcNow;
            dt = dt.Add(s_ServerTime);
            return dt;
        }
    }
    // 获取从1970年起的秒数
    public static int GetANSITime()
    {
        return ConvertToANSITime(UtcNow);
    }

    public static int ConvertToANSITime(DateTime dt)
    {
        TimeSpan t = dt.ToUniversalTime().Subtract(s_PrivateTime);
        // The int cast truncates TotalSeconds toward zero, dropping any fraction of a second.
        return (int)t.TotalSeconds;
    }

    // 给一个获取事件的方法
    public static string GetTimeString(int nTime)
    {
        DateTime dt = GetLoaclTime(nTime);
        return dt.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static string GetTimeStringWithoutHour(int nTime)
    {
        DateTime dt = GetLoaclTime(nTime);
        return dt.ToString("yyyy-MM-dd");
    }

    public static DateTime GetLoaclTime(int nTime)
    {
        DateTime dt = s_PrivateTime.AddSeconds(nTime);
        dt = dt.ToLocalTime();
        return dt;
    }

    public static string GetNowTimeString()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }
    public static string GetLogTimeString()
    {
        return DateTime.Now.ToString("[MM-dd HH:mm:ss]");
    }

    public static string GetNowTimeStringHMS()
    {
        return DateTime.Now.ToString("HH:mm:ss");
    }


    // 获取一天的开始时间
    public static DateTime ZeroHourOfToday
    {
        get
        {
            DateTime dt = Now;
            // Midnight of the offset-adjusted date, built with an unspecified DateTimeKind.
            return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
        }
    }
}
