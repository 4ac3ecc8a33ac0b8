/*
 * Builds a word-wrapped TextBox with sample misspellings and an en-US spell checker that checks as
 * you type and shows a correction menu. It then loads a Hunspell dictionary from en_US.dic and
 * en_US.aff beside the executable, attaches the checker and shows the box in a window.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.SpellChecker;

namespace Example {
	static class Program {
		/// <summary>
		/// WPF needs a single-threaded apartment on its UI thread.
		/// </summary>
		[STAThread]
		static void Main() {
			var editor = new TextBox {
				AcceptsReturn = true,
				TextWrapping = TextWrapping.Wrap,
				Text = "This is a smal text with sevral misspelled wordz.\nRight-click a word that is is underlined to fix it."
			};
			var culture = new CultureInfo("en-US");
			var spellChecker = new DXSpellChecker { CheckAsYouType = true, ShowSpellCheckMenu = true, Culture = culture };
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			var dictionary = new HunspellDictionaryExtension {
				Culture = culture,
				DictionaryUri = new Uri(Path.Combine(folder, "en_US.dic")),
				GrammarUri = new Uri(Path.Combine(folder, "en_US.aff"))
			};
			spellChecker.Dictionaries.Add(dictionary.ProvideValue(null));
			spellChecker.Attach(editor);
			new Application().Run(new Window { Title = "Spelling", Width = 480, Height = 240, Content = editor });
		}
	}
}
