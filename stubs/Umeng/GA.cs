// Stand-in for the Umeng analytics SDK: each call prints the event, nothing is sent.
using System;

namespace Umeng
{
    public static class Analytics
    {
        public static void SetLogEnabled(bool value)
        {
            Console.WriteLine("[umeng] SetLogEnabled " + value);
        }
    }

    public static class GA
    {
        /// <summary>
        /// Only prints here; unlike the Umeng SDK, nothing is started or reported.
        /// </summary>
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("[umeng] StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void StartLevel(string level)
        {
            Console.WriteLine("[umeng] StartLevel " + level);
        }

        public static void FinishLevel(string level)
        {
            Console.WriteLine("[umeng] FinishLevel " + level);
        }

        public static void FailLevel(string level)
        {
            Console.WriteLine("[umeng] FailLevel " + level);
        }
    }
}
