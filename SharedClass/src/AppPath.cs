/*
 * Works out folder paths once from the process's current directory and creates the data and
 * privacy folders if missing, before any path field is first read.
 */
using System;
using System.IO;

namespace SharedClass
{
    public static class AppPath
    {
        public static string AppRootPath = @"C:\Users\Public\App\PcConnection\";

        public static readonly string AppDataPath;

        public static readonly string AppPrivacyPath;

        static AppPath()
        {
            AppRootPath = Environment.CurrentDirectory + @"\";
            AppDataPath = AppRootPath + @"Data\";

                // A current directory of C:\Tools\App gives C:\Tools\PcConnectionPrivacy\, a
                // sibling folder.
                AppPrivacyPath = new DirectoryInfo(AppRootPath).Parent?.FullName + @"\PcConnectionPrivacy\";
            if (!Directory.Exists(AppDataPath))
            {
                Directory.CreateDirectory(AppDataPath);
            }

            if (!Directory.Exists(AppPrivacyPath))
            {
                Directory.CreateDirectory(AppPrivacyPath);
            }
        }
    }
}
