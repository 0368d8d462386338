// Stand-in for the Obberel analytics and online config SDK: not rebuilt; reports print, and the online config
// answers the default unless a test's own call sets a value.
using System;
using System.Collections.Generic;

namespace Obberel
{
    public static class AppLogger
    {
        class Config
        {
            public readonly Dictionary<string, string> values = new Dictionary<string, string>();
        }
        static Config config;
        static Dictionary<string, string> Values { get { return (config ?? (config = new Config())).values; } }

        public static void SetOnlineConfig(string key, string value) { Values[key] = value; }

        public static void init(string appKey, string channel) { Console.WriteLine("[AppLogger] init " + channel); }
        public static void enableCrashReport() { }
        public static void enableOnlineConfig() { }

        public static string getOnlineConfig(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void onBuy(string service, string item, int amount, double price, string tag)
        {
            Console.WriteLine("[AppLogger] bought " + amount + " " + item + " for " + price);
        }
    }
}
