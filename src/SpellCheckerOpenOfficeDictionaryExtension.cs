/*
 * Lets markup declare an OpenOffice-format dictionary by copying the culture, dictionary, grammar
 * and alphabet addresses and the encoding set on the extension into a new
 * SpellCheckerOpenOfficeDictionarySource.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Globalization;
using DevExpress.Xpf.SpellChecker.Native;
using DevExpress.XtraSpellChecker;
namespace DevExpress.Xpf.SpellChecker {
    public class SpellCheckerOpenOfficeDictionaryExtension : DictionaryMarkupExtension {
        public CultureInfo Culture { get; set; }
        public System.Uri DictionaryUri { get; set; }
        public System.Uri GrammarUri { get; set; }
        public System.Text.Encoding Encoding { get; set; }
        public System.Uri AlphabetUri { get; set; }
        /// <summary>
        /// Each call builds a fresh source from the current property values, so later changes to
        /// the extension do not reach sources already returned.
        /// </summary>
        protected override DictionarySourceBase CreateDictionarySource() {
            return new SpellCheckerOpenOfficeDictionarySource() { Culture = Culture, DictionaryUri = DictionaryUri, GrammarUri = GrammarUri, Encoding = Encoding, AlphabetUri = AlphabetUri };
        }
    }
}
