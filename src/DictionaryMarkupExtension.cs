/*
 * Markup extensions that build a dictionary source from properties set in XAML and hand back only
 * that source's dictionary. ProvideValue calls the subclass factory, freezes the source when it
 * can be frozen, and returns its Dictionary.
 */
namespace DevExpress.Xpf.SpellChecker {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Markup;
	using DevExpress.Mvvm.Native;
	using DevExpress.Utils;
	using DevExpress.XtraSpellChecker;
	public abstract class DictionaryMarkupExtension : MarkupExtension {
		protected abstract DictionarySourceBase CreateDictionarySource();
		public override object ProvideValue(IServiceProvider serviceProvider) {
			var source = CreateDictionarySource();
			if(source.CanFreeze)
				source.Freeze();
			return source.Dictionary;
		}
	}
	public class HunspellDictionaryExtension : DictionaryMarkupExtension {
		public CultureInfo Culture { get; set; }
		public Uri DictionaryUri { get; set; }
		public Uri GrammarUri { get; set; }
		protected override DictionarySourceBase CreateDictionarySource() {
			// Each call builds a new source from the current property values.
			return new HunspellDictionarySource() { Culture = Culture, DictionaryUri = DictionaryUri, GrammarUri = GrammarUri };
		}
	}
}
