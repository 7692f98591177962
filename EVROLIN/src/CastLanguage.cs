/*
 * Picks the UI language resources from the current UI culture. GetLanResourcesName maps the
 * culture to a resource name. Many names are in the style of Android resource qualifiers, such as
 * "pt-rPT" or "b+sr+Latn", plus the legacy codes "iw" and "in". Init loads
 * "Language/Lan-<name>.xaml" and makes it the only dictionary nested in the application's first
 * merged dictionary. GetValue reads a resource by key, and a missing key gives a visible
 * placeholder.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace EVROLIN
{
    internal static class CastLanguage
    {
        public static void Init()
        {
            string language = GetLanResourcesName();
            // An unmapped culture, English included, returns "". The dictionary already merged
            // stays in use.
            if (language == "")
            {
                return;
            }

            // For example, a French UI gives "Language/Lan-fr.xaml".
            var path = $"Language/Lan-{language}.xaml";
            Console.WriteLine(path);
            try
            {
                // The dictionary loads its Source here, before Clear runs. So if the file is
                // missing, the exception is thrown first, the current language stays, and the
                // error is only written to the console.
                ResourceDictionary dictionary = new ResourceDictionary()
                {
                    Source = new Uri(path, UriKind.Relative)
                };
                // Requires at least one merged dictionary in the application resources; its nested
                // ones are cleared so only one language is active.
                App.Current.Resources.MergedDictionaries[0].MergedDictionaries.Clear();
                App.Current.Resources.MergedDictionaries[0].MergedDictionaries.Add(dictionary);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }


        public static string GetLanResourcesName()
        {
            // Checked before the switch, so Indonesian gets "in"; Gujarati goes on to the "gu" case.
            if ((new[] { "id" }).Contains(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName))
            {
                return "in";
            }
            // The full culture name is needed only to tell apart the Spanish, Serbian and Chinese
            // variants below.
            var name = CultureInfo.CurrentUICulture.Name;
            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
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
                case "ru":
                    return "ru";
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
                    // Kurdish cultures use the Central Kurdish resource name.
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
                // TwoLetterISOLanguageName yields a three-letter code when no two-letter code
                // exists, hence "tzm" and "fil"; Tigrinya has "ti".
                case "ti":
                case "tig":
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
                    // Tamazight cultures fall back to the Arabic resources.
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
                    // "es-419" gives "es-rUS"; any other Spanish name, such as "es-MX", gives
                    // "es-rES".
                    return name == "es-419" ? "es-rUS" : "es-rES";
                case "sr":
                    {
                        // Only these two Serbian names are mapped. Others, for example
                        // "sr-Cyrl-RS", break out of the switch and get "".
                        if (name == "sr")
                        {
                            return "b+sr+Latn";
                        }

                        if (name == "sr-Latn-ME")
                        {
                            return "b+sr+Latn+ME";
                        }
                    }
                    break;
                case "fil":
                    return "tl";
                case "zh":
                    // Only these three exact names count as Traditional Chinese. Every other
                    // Chinese name, such as "zh-CN" or "zh-Hans", gets "zh-rCN".
                    if (name == "zh-Hant" || name == "zh-HK" || name == "zh-TW")
                    {
                        return "zh-rTW";
                    }
                    return "zh-rCN";

            }

            return "";
        }

        public static string GetValue(string key)
        {
            // Looks the key up in application resources, merged dictionaries included, so the
            // active language dictionary answers.
            var value = Application.Current.Resources[key]?.ToString();
            // A missing key gives a visible marker: key "Title" returns "[*Title*]".
            return value ?? $"[*{key}*]";
        }
    }
}
