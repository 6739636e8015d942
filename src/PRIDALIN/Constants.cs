/*
 * Supplies app-wide values: the server address, taken from an environment variable when set, and a
 * feedback hint whose wording depends on the runtime platform before it goes through
 * TranslateIfAvailable.
 */
using UnityEngine;

namespace PRIDALIN
{
    public static class Constants
    {
        private static string PrileTecPCIP = "192.168.10.31";
        /// <summary>
        /// The server address other classes connect to, such as the reachability check. The
        /// environment variable PRIDALIN_SERVER_IP, when set, replaces the fixed address.
        /// </summary>
        public static string ServerIP
        {
            get
            {
                return System.Environment.GetEnvironmentVariable("PRIDALIN_SERVER_IP") ?? PrileTecPCIP;
            }
        }

        public static string FeedBackHelp
        {
            get
            {
                RuntimePlatform rp = Application.platform;
                string messageMOBILE = "We value your feedback! If you find any issues or suggestions, just tap the screen with 4 fingers to send us your feedback.";
                string messageDESKTOP = "We value your feedback! If you find any issues or suggestions, just press 'End' Key to send us your feedback.";

                // Android, iPhone and WP8 players get the touch wording; every other platform, the
                // editor included, gets the keyboard wording.
                if (rp == RuntimePlatform.Android || rp == RuntimePlatform.IPhonePlayer || rp == RuntimePlatform.WP8Player)
                { 
                    return messageMOBILE.TranslateIfAvailable();
                }
                else
                {
                    return messageDESKTOP.TranslateIfAvailable();
                }
            }
        }
    }
}
