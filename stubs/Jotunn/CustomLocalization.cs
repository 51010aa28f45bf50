// Stand-in for the mod library's (Jotunn's) custom localization: a mod's texts by language and
// token (the token without its leading '$').
using System.Collections.Generic;

namespace Jotunn.Entities
{
    public class CustomLocalization
    {
        private readonly Dictionary<string, Dictionary<string, string>> _languages = new Dictionary<string, Dictionary<string, string>>();

        public void AddTranslation(string language, Dictionary<string, string> translations)
        {
            if (!_languages.TryGetValue(language, out Dictionary<string, string> texts))
                _languages[language] = texts = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kv in translations) texts[kv.Key] = kv.Value;
        }

        public void AddTranslation(ref string language, Dictionary<string, string> translations)
        {
            AddTranslation(language, translations);
        }

        internal bool TryTranslate(string language, string token, out string text)
        {
            text = null;
            return _languages.TryGetValue(language, out Dictionary<string, string> texts) && texts.TryGetValue(token, out text);
        }
    }
}
