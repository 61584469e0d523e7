/*
 * Time helpers built on Unix seconds in UTC. They return the current timestamp, the local date and
 * time as strings, and human-readable durations. GetRemainTime compares a stored end timestamp
 * against GetCurrentTime.
 */
using UnityEngine;
using System;

public class csTimeUtil
{
	public static long GetCurrentTime(){
		DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// The cast truncates fractional seconds.
		return (long)(DateTime.UtcNow - epoch).TotalSeconds;
	}

    public static string NowYMD() {
        // The date is local, so the value changes at local midnight; csPlayerPrefs compares review
        // dates against it.
        return DateTime.Now.ToString("yyyyMMdd");
    }

    public static string GetTimeYMD() {
        // The value round-trips through Unix seconds, so sub-second precision is lost before
        // conversion to local time.
        double sec = GetCurrentTime();
        
        DateTime timeStampDt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        timeStampDt = timeStampDt.AddSeconds(sec);
        timeStampDt = timeStampDt.ToLocalTime();

        string str = string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", timeStampDt.Year, timeStampDt.Month, timeStampDt.Day, timeStampDt.Hour, timeStampDt.Minute, timeStampDt.Second);
        return str;
    }

    public static string GetStrTime(int waitTime) {
        string str = string.Empty;
        // Negative durations are clamped to 1 second.
        if(waitTime < 0) waitTime = 1;
        
        if(waitTime < 60) {
            str = string.Format("{0} 초", waitTime);
        } else if(waitTime < 3600) {
            str = string.Format("{0} 분", (waitTime/60));
        } else if(waitTime < 86400) {
            // Only the largest unit is shown, truncated, e.g. 3725 gives 1 시간.
            str = string.Format("{0} 시간", (waitTime/3600));
        } else {
            str = string.Format("{0} 일", (waitTime/86400));
        }
        
        return str;
    }
    
    public static string GetRemainTime(string time) {
        long curTime = GetCurrentTime();
        // The argument is Unix seconds as text; long.Parse throws on non-numeric input.
        long endTime = long.Parse(time);
        long remainTime = endTime - curTime;
        
        long MINUTE = 60;
        long HOUR = MINUTE * 60;
        long DAY = HOUR * 24;
        
        csDebug.d("cur : " + curTime);
        csDebug.d("remain : " + remainTime);
        
        if(remainTime >= 0) {
            if(remainTime < MINUTE) {
                return string.Format("{0} Sec", remainTime);
            } else if(remainTime < HOUR) {
                return string.Format("{0} Min {1} Sec", remainTime / MINUTE, remainTime % MINUTE);
            } else if(remainTime < DAY) {
                long hours = remainTime / HOUR;
                long minutes = (remainTime % HOUR) / MINUTE;
                // Example: 3725 seconds remaining gives 1 hour and 125 seconds, shown as "1 Hor 2
                // Min".
                return string.Format("{0} Hor {1} Min", hours, minutes);
            } else {
                long day = remainTime / DAY;
                return string.Format("{0} Day", day);
            }
        }
        // Only negative values reach this line; exactly 0 remaining yields "0 Sec".
        return "Time Over";
    }
}
