/*
 * Picks a language-pack name from an override or the current UI culture, loads the matching XAML
 * resource dictionary into the application resources, and reads localized strings back by key.
 * LoadLanguage uses GetLanResourcesName and swaps the pack inside the first merged dictionary of
 * Application.Current.Resources. GetString looks keys up through those resources.
 * GetStringFromCache keeps each result until TestSwitch loads another pack and clears the cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PcConnection.Common
{
    internal class MultiLanguageManage
    {
        /// <summary>
        /// 当前语言
        /// </summary>
        public static string CurrentLanCode = "";

        /// <summary>
        /// 加载language
        /// </summary>
        public static void LoadLanguage()
        {

            // Storing the name before the empty check means CurrentLanCode becomes "" when no pack
            // matches, for example under an English UI culture, which falls to the switch's
            // default.
            var uiLanName = GetLanResourcesName();
            CurrentLanCode = uiLanName;
            if (uiLanName == "")
            {
                return;
            }
            // A zh-TW culture, for example, resolves to "zh-rTW" and so to the relative path
            // Language/Lan-zh-rTW.xaml.
            var lanPackName = @"Language/Lan-" + uiLanName + ".xaml";
            try
            {
                ResourceDictionary resourceDic = new ResourceDictionary
                {
                    Source = new Uri(lanPackName, UriKind.Relative)
                };
                // Clearing before adding keeps one language pack nested in the first merged
                // dictionary, so the previous pack's keys stop resolving. If index 0 does not
                // exist, the exception is caught below.
                Application.Current.Resources.MergedDictionaries[0].MergedDictionaries.Clear();
                Application.Current.Resources.MergedDictionaries[0].MergedDictionaries.Add(resourceDic);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// 检查是否是右到左语言
        /// </summary>
        /// <returns></returns>
        public static bool IsRightToLeft()
        {
            // Reads the operating system UI culture directly, so it ignores any override or pack
            // chosen by GetLanResourcesName.
            return CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
        }
        /// <summary>
        /// 根据当前的UI语言Culture 转成Language资源文件对应的名字
        /// </summary>
        /// <returns></returns>
        public static string GetLanResourcesName()
        {
            // A non-null override wins even when it is an empty string, in which case LoadLanguage
            // loads no pack.
            if (StartupManager.LanguageCodeText != null)
            {
                return StartupManager.LanguageCodeText;
            }
            // "id" returns "in" here, before the switch is reached.
            List<string> indonesianCodes = new List<string> { "id" };
            if (indonesianCodes.Contains(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName))
            {
                return "in";
            }
            string currentCultureName = CultureInfo.CurrentUICulture.Name;
            var currentTwoLetterISOLanguageName = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Most cases map a two-letter code to a pack name, some bare like "fr" and some with a
            // region suffix like "de-rDE". A few change the code itself, such as "he" to "iw" and
            // "ku" to "ckb-rIQ".
            switch (currentTwoLetterISOLanguageName)
            {
                case "fr":
                    return "fr";
                case "pt":
                    return "pt-rPT";
                case "am":
                    return "am-rET";
                case "om":
                    return "om-rET";
                case "he":
                    return "iw";
                case "fa":
                    return "fa";
                case "tr":
                    return "tr";
                case "lo":
                    return "lo-rLA";
                case "kk":
                    return "kk-rKZ";
                case "uk":
                    return "uk-rUA";
                case "si":
                    return "si-rLK";
                case "th":
                    return "th-rTH";
                case "vi":
                    return "vi-rVN";
                case "ne":
                    return "ne-rNP";
                case "km":
                    return "km-rKH";
                case "ms":
                    return "ms-rMY";
                case "ur":
                    return "ur-rPK";
                case "hi":
                    return "hi";
                case "gu":
                    return "gu-rIN";
                case "kn":
                    return "kn-rIN";
                case "mr":
                    return "mr-rIN";
                case "pa":
                    return "pa-rIN";
                case "ta":
                    return "ta-rIN";
                case "te":
                    return "te-rIN";
                case "ku":
                    return "ckb-rIQ";
                case "zu":
                    return "zu";
                case "xh":
                    return "xh";
                case "af":
                    return "af";
                case "so":
                    return "so";
                case "as":
                    return "as";
                case "ks":
                    return "ks";
                case "or":
                    return "or";
                case "bs":
                    return "b+bs+Latn+BA";
                case "sq":
                    return "sq-rAL";
                case "sw":
                    return "sw";
                case "ti":
                    return "ti-rET";
                case "id":
                    return "in";
                case "ha":
                    return "ha";
                case "ml":
                    return "ml";
                case "mk":
                    return "mk-rMK";
                case "bn":
                    return "bn-rBD";
                case "ar":
                    return "ar";
                case "tzm":
                    return "ar";
                case "my":
                    return "my-rMM";
                case "de":
                    return "de-rDE";
                case "el":
                    return "el-rGR";
                case "it":
                    return "it-rIT";
                case "nl":
                    return "nl-rNL";
                case "es":
                    // Only the exact name es-419 gives "es-rUS"; es-MX, es-ES and every other
                    // Spanish culture get "es-rES".
                    if (currentCultureName == "es-419")
                    {
                        return "es-rUS";
                    }
                    return "es-rES";
                case "sr":
                    // Serbian maps only for the cultures sr and sr-Latn-ME; any other, such as
                    // sr-Cyrl-RS, returns "" and loads no pack.
                    if (currentCultureName == "sr")
                    {
                        return "b+sr+Latn";
                    }
                    if (currentCultureName == "sr-Latn-ME")
                    {
                        return "b+sr+Latn+ME";
                    }
                    return "";
                case "fil":
                    return "tl";
                case "zh":
                    {
                        // zh-Hant, zh-HK and zh-TW give "zh-rTW"; all other Chinese names, for
                        // example zh-CN or zh-Hans, give "zh-rCN".
                        if (currentCultureName == "zh-Hant" || currentCultureName == "zh-HK" || currentCultureName == "zh-TW")
                        {
                            return "zh-rTW";
                        }
                        return "zh-rCN";
                    }
                case "ru":
                    return "ru";
                default:
                    // Any language not listed, English included, returns "", which LoadLanguage
                    // treats as no pack to load.
                    return "";
            }
        }



        /// <summary>
        /// Results stay cached per key until TestSwitch clears the cache, so later calls skip the
        /// resource lookup. This includes a missing key's "[*key*]" placeholder, which keeps being
        /// returned even if a pack later defines that key.
        /// </summary>
        private static Dictionary<string, string> cacheString = new Dictionary<string, string>();

        public static string GetStringFromCache(string key)
        {
            if (!cacheString.ContainsKey(key))
            {
                cacheString.Add(key, GetString(key));
            }
            return cacheString[key];
        }

        public static string GetString(string key)
        {
            var strValue = Application.Current.Resources[key]?.ToString();
            if (strValue == null)
            {
                // A missing resource is shown as its key in brackets, e.g. "Title" becomes
                // "[*Title*]".
                strValue = "[*" + key + "*]";
            }
            return strValue;
        }

        public static string GetString(string key, params string[] replaceTexts)
        {
            var strValue = Application.Current.Resources[key]?.ToString();
            // Unlike the single-argument overload, a missing or empty resource comes back here as
            // null or "" with no placeholder.
            if (string.IsNullOrEmpty(strValue))
            {
                return strValue;
            }

            for (int i = 0; i < replaceTexts.Length; i++)
            {
                // Tags count from 1, so "Found %1$s of %2$s" with "3" and "5" becomes "Found 3 of
                // 5". Replacements run in order, so a tag inside an earlier replacement text is
                // replaced as well.
                string tag = string.Format("%{0}$s", i + 1);
                strValue = strValue.Replace(tag, replaceTexts[i]);
            }
            return strValue;
        }

        public static void TestSwitch()
        {
            // Loads the Lan-values.xaml pack into the same slot LoadLanguage uses but leaves
            // CurrentLanCode unchanged.
            var lanPackName = @"Language/Lan-values.xaml";
            try
            {
                ResourceDictionary resourceDic = new ResourceDictionary
                {
                    Source = new Uri(lanPackName, UriKind.Relative)
                };
                Application.Current.Resources.MergedDictionaries[0].MergedDictionaries.Clear();
                Application.Current.Resources.MergedDictionaries[0].MergedDictionaries.Add(resourceDic);
                // Clearing the cache makes GetStringFromCache look keys up again against the newly
                // added pack.
                cacheString.Clear();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
