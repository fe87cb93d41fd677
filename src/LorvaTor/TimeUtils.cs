/*
 * Builds a network time query over SocketQuery and formats durations as text.
 */
using System;
using LorvaTor.Web;
using UnityEngine;

namespace LorvaTor {
  public class TimeUtils {

    public static string[] ntpServers = new string[] {
        "time2.google.com",
        "time1.google.com",
        "pool.ntp.org",
        "time3.google.com",
        "time4.google.com",
        "us.pool.ntp.org",
        "ca.pool.ntp.org"
    };

    public static SocketQuery GetNetworkTime(Action<DateTime, bool> onComplete) {
      // NTP request

      byte[] ntpData = new byte[48];
      ntpData[0] = 0x1B; //0x1B = 27

      SocketQuery query = SocketQuery.Create(ntpServers, 123, ntpData, (completed) => {

        // Transmit timestamp: 4 bytes of seconds and 4 bytes of fraction since 1900

        ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
        ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
        // The fraction is scaled from units of 2^32 per second to milliseconds; for example, a
        // fraction of 0x80000000 adds 500 ms.
        ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

        var networkDateTime = (new DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);
        onComplete(networkDateTime, completed.success);
      });

      // Add retries
      query.retries = Mathf.Max(ntpServers.Length, 3);
      return query;
    }

    public static string Format(int seconds, string hoursFormat = "{0:D1}h {1:D2}m", string minutesFormat = "{0:D1}:{1:D2}") {

      // Negative input is clamped to zero. For example, 3725 gives minutes 62 and "1h 02m", 125
      // gives "2:05", and -5 gives "0:00".
      seconds = Mathf.Max(seconds, 0);

      if (seconds >= 3600) {
        var minutes = seconds / 60;
        return string.Format(hoursFormat, Mathf.FloorToInt(minutes / 60), minutes % 60);
      }

      return string.Format(minutesFormat, Mathf.FloorToInt(seconds / 60), seconds % 60);
    }

    public static string FormatFromTimeSpan(TimeSpan span) {
      // Days are zero-padded to two digits, so 1 day 2 h 3 min 4 s gives "01 : 02 : 03 : 04".
      return (span.Days.ToString("00") + " : " + span.Hours.ToString("00") + " : " + span.Minutes.ToString("00") + " : " + span.Seconds.ToString("00"));
    }
  }
}
