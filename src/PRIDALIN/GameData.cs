/*
 * Opens store links for the current platform. On first use it loads a platform-specific text
 * asset, decrypts it with StringEncryptEditor.Decrypt and keeps its first two lines as the
 * download and more links. CallMoreLink and RedirectToDownloadURL each trigger that load and open
 * their link only when it is non-empty. CurrentPlatformData must be set before the first of these
 * calls, since the load runs once.
 */
using UnityEngine;
using System;

namespace PRIDALIN
{
    
    public class GameData
    {
        public enum PlatformData : int 
        {
            NONE,
            IOS,
            ANDROID_GOOGLEPLAY,
            ANDROID_AMAZON,
            WEBPLAYER,
        };

        public static PlatformData CurrentPlatformData;
        static bool loaded = false;

        #region "Core Services"

        static string MoreLink, DownloadLink;
        static string appendFilePath = "PRIDALINData/";
        private static void LoadIfNotLoaded()
        {
            if (!loaded)
            {
                // Set before loading, so a missing asset or a failed parse is not retried on later
                // calls.
                loaded = true;

                string fileName = string.Empty;

                // NONE and WEBPLAYER choose no file, so the asset comes back null and there are
                // no links to open.
                if (CurrentPlatformData == PlatformData.IOS)
                {
                    fileName = appendFilePath + "IOSConstants";
                }
                else if (CurrentPlatformData == PlatformData.ANDROID_GOOGLEPLAY)
                {
                    fileName = appendFilePath + "PlayConstants";
                }
                else if(CurrentPlatformData == PlatformData.ANDROID_AMAZON)
                {
                    fileName = appendFilePath + "AmazonConstants";
                }


                TextAsset tempStore_URL = Resources.Load(fileName) as TextAsset;
                if (tempStore_URL == null)
                {
                    return;
                }
                string TempContent = tempStore_URL.text.ToString();

                // The text is read out before the asset is unloaded.
                Resources.UnloadAsset(tempStore_URL);
                TempContent = TempContent.Decrypt("ACCESS_KEY_PLACEHOLDER");

                // The decrypted text needs at least two lines: the first is the download link and
                // the second the more link.
                string[] lines = TempContent.Split('\n');

                DownloadLink    = lines[0];
                MoreLink        = lines[1];
            }
        }

        public static void CallMoreLink()
        {
            LoadIfNotLoaded();
            if (!string.IsNullOrEmpty(MoreLink))
            {
                Application.OpenURL(MoreLink);
            }
        }
        public static void RedirectToDownloadURL()
        {
            LoadIfNotLoaded();
            if (!string.IsNullOrEmpty(DownloadLink))
            {
                Application.OpenURL(DownloadLink);
            }
        }
        #endregion
    }
}
