/*
 * Lets markup declare a custom dictionary, passing its culture, dictionary and alphabet addresses
 * and encoding to a new SpellCheckerCustomDictionarySource.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Globalization;
using DevExpress.Xpf.SpellChecker.Native;
namespace DevExpress.Xpf.SpellChecker {
    public class SpellCheckerCustomDictionaryExtension : DictionaryMarkupExtension {
        public CultureInfo Culture { get; set; }
        public System.Uri DictionaryUri { get; set; }
        public System.Text.Encoding Encoding { get; set; }
        public System.Uri AlphabetUri { get; set; }
        /// <summary>
        /// A new source is created per call, and properties left unset reach it as null.
        /// </summary>
        protected override DictionarySourceBase CreateDictionarySource() {
            return new SpellCheckerCustomDictionarySource() { Culture = Culture, DictionaryUri = DictionaryUri, Encoding = Encoding, AlphabetUri = AlphabetUri };
        }
    }
}
