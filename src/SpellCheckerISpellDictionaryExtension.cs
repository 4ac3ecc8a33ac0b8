/*
 * Lets markup declare an ISpell dictionary: culture, dictionary address, grammar address, alphabet
 * address and encoding are passed unchanged to a newly created SpellCheckerISpellDictionarySource.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Globalization;
using DevExpress.Xpf.SpellChecker.Native;
using DevExpress.XtraSpellChecker;

namespace DevExpress.Xpf.SpellChecker {
    public class SpellCheckerISpellDictionaryExtension : DictionaryMarkupExtension {
        public CultureInfo Culture { get; set; }
        public System.Uri DictionaryUri { get; set; }
        public System.Uri GrammarUri { get; set; }
        public System.Text.Encoding Encoding { get; set; }
        public System.Uri AlphabetUri { get; set; }
        /// <summary>
        /// Builds a new source on every call; unset properties stay null on the source, so, for
        /// example, no encoding or grammar is given.
        /// </summary>
        protected override DictionarySourceBase CreateDictionarySource() {
            return new SpellCheckerISpellDictionarySource() { Culture = Culture, DictionaryUri = DictionaryUri, GrammarUri = GrammarUri, Encoding = Encoding, AlphabetUri = AlphabetUri };
        }
    }
}
