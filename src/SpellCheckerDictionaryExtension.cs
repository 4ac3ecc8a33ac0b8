/*
 * Lets markup declare a standard dictionary by copying its culture, dictionary and alphabet
 * addresses and encoding into a new SpellCheckerDictionarySource.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Globalization;
using DevExpress.Xpf.SpellChecker.Native;
namespace DevExpress.Xpf.SpellChecker {
    public class SpellCheckerDictionaryExtension : DictionaryMarkupExtension {
        public CultureInfo Culture { get; set; }
        public System.Uri DictionaryUri { get; set; }
        public System.Text.Encoding Encoding { get; set; }
        public System.Uri AlphabetUri { get; set; }
        /// <summary>
        /// Unlike the ISpell and OpenOffice extensions, there is no grammar address, so only four
        /// values are passed on.
        /// </summary>
        protected override DictionarySourceBase CreateDictionarySource() {
            return new SpellCheckerDictionarySource() { Culture = Culture, DictionaryUri = DictionaryUri, Encoding = Encoding, AlphabetUri = AlphabetUri };
        }
    }
}
