// Stand-in for the Tapjoy analytics plugin (TapjoyUnity): records and prints each event tracked.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static readonly List<string> trackedEvents = new List<string>();

        public static void TrackEvent(string category, string name, long value) => Track(category, name, value.ToString());
        public static void TrackEvent(string category, string name, string parameter1) => Track(category, name, parameter1);
        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) =>
            Track(category, name, parameter1, parameter2, value.ToString());
        public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1name, long value1) =>
            Track(category, name, parameter1, parameter2, value1name + "=" + value1);

        /// <summary>
        /// Nothing leaves the program here, whereas the Tapjoy plugin sends each event to its
        /// analytics service.
        /// </summary>
        static void Track(params string[] fields)
        {
            string e = string.Join(" | ", fields);
            trackedEvents.Add(e);
            Console.WriteLine("Tapjoy: " + e);
        }
    }
}
