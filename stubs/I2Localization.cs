// Stand-in for the I2 Localization asset (I2.Loc): one language source read from the plain data
// file Resources/Languages.csv (first row: Key and the language names; each further row a term and
// its translations), and a Localize component that writes its term's translation into its Text.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class LanguageSource
    {
        readonly List<string[]> rows = File.ReadAllLines(Resources.Find("Languages")).Select(line => line.Split(',')).ToList();

        public List<string> GetLanguages() => rows[0].Skip(1).ToList();

        internal string GetTranslation(string term, string language) =>
            rows.Skip(1).FirstOrDefault(row => row[0] == term)?[GetLanguages().IndexOf(language) + 1] ?? term;
    }

    public static class LocalizationManager
    {
        public static List<LanguageSource> Sources = new List<LanguageSource> { new LanguageSource() };
        static string language;

        // Setting it translates every active Localize again.
        public static string CurrentLanguage
        {
            get => language ?? Sources[0].GetLanguages()[0];
            set { language = value; foreach (Localize l in Object.FindObjectsOfType<Localize>()) l.OnLocalize(); }
        }
    }

    public class EventCallback
    {
        public MonoBehaviour Target;
        public string MethodName;
    }

    public class Localize : MonoBehaviour
    {
        // The translation being written; a callback may change it before it is shown.
        public static string MainTranslation;
        public string Term;
        public EventCallback LocalizeCallBack = new EventCallback();

        void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            MainTranslation = LocalizationManager.Sources[0].GetTranslation(Term, LocalizationManager.CurrentLanguage);
            if (LocalizeCallBack.Target != null) LocalizeCallBack.Target.Call(LocalizeCallBack.MethodName);
            GetComponent<Text>().text = MainTranslation;
        }
    }
}
