/*
 * Translates the installer's strings. Each non-English locale ships as one JSON resource that maps
 * the English text to its translation; fb.t looks the text up in the selected locale on every
 * call, so a string read again after SetLocale comes back in the new language, and a string with
 * no translation stays English.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Daybreak.i18n
{
    public static class Locales
    {
        /// <summary>
        /// BCP 47 tags in the order the language picker lists them; English comes first.
        /// </summary>
        public static readonly string[] Supported = { "en-US", "fr-FR", "de-DE" };

        /// <summary>
        /// Tag to (English name, region, language code, picker label).
        /// </summary>
        public static readonly Dictionary<string, Tuple<string, string, string, string>> All = new Dictionary<string, Tuple<string, string, string, string>>
        {
            ["en-US"] = Tuple.Create("English", "United States", "en", "English (US)"),
            ["fr-FR"] = Tuple.Create("French", "France", "fr", "Français (France)"),
            ["de-DE"] = Tuple.Create("German", "Germany", "de", "Deutsch (Deutschland)"),
        };
    }

    public static class Localisation
    {
        private static Dictionary<string, string> _translations;

        public static string SelectedLocale { get; private set; }

        static Localisation()
        {
            var userLocale = CultureInfo.CurrentUICulture.Name;
            SetLocale(Locales.Supported.Contains(userLocale) ? userLocale : "en-US");
        }

        /// <summary>
        /// Loads the locale's translations; English, which has no resource, gets none.
        /// </summary>
        public static void SetLocale(string bcp47)
        {
            using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream($@"Dawn.i18n.{bcp47}.json"))
            {
                _translations = resource == null
                    ? new Dictionary<string, string>()
                    : JsonConvert.DeserializeObject<Dictionary<string, string>>(new StreamReader(resource).ReadToEnd());
            }
            SelectedLocale = bcp47;
        }

        internal static string Translate(string text) => _translations.TryGetValue(text, out var translation) ? translation : text;
    }
}

namespace fbt
{
    public static class fb
    {
        /// <summary>
        /// The text in the selected locale; the description is for translators only.
        /// </summary>
        public static string t(string text, string description) => Daybreak.i18n.Localisation.Translate(text);

        /// <summary>
        /// As t, for legal text, whose [label](n) link tokens the translation keeps.
        /// </summary>
        public static string t_legal(string text, string description) => Daybreak.i18n.Localisation.Translate(text);
    }
}
