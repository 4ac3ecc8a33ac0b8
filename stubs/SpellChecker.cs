/*
 * Stand-in for the maker's spell-check engine (DevExpress.XtraSpellChecker), which no registry here
 * serves: a plain checker with the members the library calls. Words are checked against the loaded
 * dictionaries of a culture (see Checking.cs and Dictionaries.cs); the spelling dialog is not rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using DevExpress.Utils;
using DevExpress.XtraSpellChecker.Native;
using DevExpress.XtraSpellChecker.Parser;
using DevExpress.XtraSpellChecker.Rules;
using DevExpress.XtraSpellChecker.Strategies;

namespace DevExpress.XtraSpellChecker {
	public enum SpellCheckMode { OnDemand, AsYouType }
	public enum SpellingFormType { Outlook, Word }
	public delegate void AfterCheckWordEventHandler(object sender, AfterCheckWordEventArgs e);
	public class AfterCheckWordEventArgs : EventArgs {
		public AfterCheckWordEventArgs(string word) {
			Word = word;
		}
		public string Word { get; private set; }
	}
	public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);
	public class WordAddedEventArgs : EventArgs {
		public WordAddedEventArgs(string word) {
			Word = word;
		}
		public string Word { get; private set; }
	}
	public interface IOptionsSpellings { }
	public interface ISpellingErrorInfo { }
	public interface ICheckSpellingResult { }
	public interface IIgnoreList {
		bool Contains(string word, Position start, Position end);
	}
	public interface ISpellCheckTextController {
		string Text { get; }
		void ReplaceWord(Position start, Position finish, string word);
	}
	public interface ISpellChecker {
		bool IsChecking { get; }
		SpellCheckMode SpellCheckMode { get; set; }
		CultureInfo Culture { get; set; }
		event EventHandler CultureChanged;
		event EventHandler SpellCheckModeChanged;
		event AfterCheckWordEventHandler AfterCheckWord;
		event WordAddedEventHandler WordAdded;
		event EventHandler CustomDictionaryChanged;
		void Check(object control);
		ISpellingErrorInfo Check(object control, ISpellCheckTextController controller, Position from, Position to);
		ICheckSpellingResult CheckText(object control, string text, int index, CultureInfo culture);
		void RegisterIgnoreList(object control, IIgnoreList ignoreList);
		void UnregisterIgnoreList(object control);
		bool CanAddToDictionary();
		bool CanAddToDictionary(CultureInfo culture);
		void AddToDictionary(string word);
		void AddToDictionary(string word, CultureInfo culture);
		void Ignore(object control, string word, Position start, Position end);
		void IgnoreAll(object control, string word);
		IOptionsSpellings GetOptions(object control);
		string[] GetSuggestions(string word, CultureInfo culture);
	}
	public class OptionsSpelling : IOptionsSpellings {
		const int Emails = 0, Uri = 1, RepeatedWords = 2, MixedCaseWords = 3, UpperCaseWords = 4, WordsWithNumbers = 5;
		readonly OptionsSpelling checkerOptions;
		readonly DefaultBoolean[] values = Enumerable.Repeat(DefaultBoolean.Default, 6).ToArray();
		int updateCount;
		bool changed;
		internal OptionsSpelling(OptionsSpelling checkerOptions) {
			this.checkerOptions = checkerOptions;
		}
		public event EventHandler OptionChanged;
		public DefaultBoolean IgnoreEmails { get { return values[Emails]; } set { SetValue(Emails, value); } }
		public DefaultBoolean IgnoreUri { get { return values[Uri]; } set { SetValue(Uri, value); } }
		public DefaultBoolean IgnoreRepeatedWords { get { return values[RepeatedWords]; } set { SetValue(RepeatedWords, value); } }
		public DefaultBoolean IgnoreMixedCaseWords { get { return values[MixedCaseWords]; } set { SetValue(MixedCaseWords, value); } }
		public DefaultBoolean IgnoreUpperCaseWords { get { return values[UpperCaseWords]; } set { SetValue(UpperCaseWords, value); } }
		public DefaultBoolean IgnoreWordsWithNumbers { get { return values[WordsWithNumbers]; } set { SetValue(WordsWithNumbers, value); } }
		public bool IsIgnoreEmails() { return Resolve(Emails); }
		public bool IsIgnoreUri() { return Resolve(Uri); }
		public bool IsIgnoreRepeatedWords() { return Resolve(RepeatedWords); }
		public bool IsIgnoreMixedCaseWords() { return Resolve(MixedCaseWords); }
		public bool IsIgnoreUpperCaseWords() { return Resolve(UpperCaseWords); }
		public bool IsIgnoreWordsWithNumbers() { return Resolve(WordsWithNumbers); }
		public void BeginUpdate() {
			updateCount++;
		}
		public void EndUpdate() {
			if(--updateCount == 0 && changed)
				RaiseOptionChanged();
		}
		bool Resolve(int option) {
			if(values[option] != DefaultBoolean.Default)
				return values[option] == DefaultBoolean.True;
			return checkerOptions != null ? checkerOptions.Resolve(option) : option != RepeatedWords;
		}
		void SetValue(int option, DefaultBoolean value) {
			if(values[option] == value)
				return;
			values[option] = value;
			changed = true;
			if(updateCount == 0)
				RaiseOptionChanged();
		}
		void RaiseOptionChanged() {
			changed = false;
			if(OptionChanged != null)
				OptionChanged(this, EventArgs.Empty);
		}
	}
	public class SpellChecker : ISpellChecker {
		readonly Dictionary<object, OptionsSpelling> options = new Dictionary<object, OptionsSpelling>();
		readonly Dictionary<object, IgnoreList> ignoreLists = new Dictionary<object, IgnoreList>();
		readonly Dictionary<object, IIgnoreList> registeredIgnoreLists = new Dictionary<object, IIgnoreList>();
		CultureInfo culture = CultureInfo.CurrentCulture;
		SpellCheckMode spellCheckMode;
		public SpellChecker() {
			Dictionaries = new DictionaryCollection();
			OptionsSpelling = new OptionsSpelling(null);
		}
		public DictionaryCollection Dictionaries { get; private set; }
		public OptionsSpelling OptionsSpelling { get; private set; }
		public SpellingFormType SpellingFormType { get; set; }
		public SearchStrategy SearchStrategy { get; internal set; }
		public bool IsChecking { get; internal set; }
		public CultureInfo Culture {
			get { return culture; }
			set {
				if(Equals(culture, value))
					return;
				culture = value;
				Raise(CultureChanged);
			}
		}
		public SpellCheckMode SpellCheckMode {
			get { return spellCheckMode; }
			set {
				if(spellCheckMode == value)
					return;
				spellCheckMode = value;
				Raise(SpellCheckModeChanged);
			}
		}
		public event EventHandler CultureChanged;
		public event EventHandler SpellCheckModeChanged;
		public event AfterCheckWordEventHandler AfterCheckWord;
		public event WordAddedEventHandler WordAdded;
		public event EventHandler CustomDictionaryChanged;
		public OptionsSpelling GetSpellCheckerOptions(object control) {
			return control == null ? OptionsSpelling : GetOrAdd(options, control, () => new OptionsSpelling(OptionsSpelling));
		}
		public IOptionsSpellings GetOptions(object control) {
			return GetSpellCheckerOptions(control);
		}
		public void Check(object control) {
			// This stub only searches a copy of the control's Text property and leaves the errors
			// in SearchStrategy.ErrorList, so a Replace made from them changes that copy and never
			// the control; DevExpress's SpellChecker opens its spelling form and edits the
			// control's text.
			PropertyDescriptor text = TypeDescriptor.GetProperties(control)["Text"];
			if(text != null)
				new SearchStrategy(this, control, new TextController((string)text.GetValue(control) ?? string.Empty), Culture).Check();
		}
		public void CheckContainer(DependencyObject element) {
			Check(element);
			foreach(DependencyObject child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
				CheckContainer(child);
		}
		public ISpellingErrorInfo Check(object control, ISpellCheckTextController controller, Position from, Position to) {
			return new SearchStrategy(this, control, controller, Culture).Check(from.ToInt(), to.ToInt(), true);
		}
		public ICheckSpellingResult CheckText(object control, string text, int index, CultureInfo culture) {
			return new SearchStrategy(this, control, new TextController(text), culture).Check(index, text.Length, true);
		}
		public void RegisterIgnoreList(object control, IIgnoreList ignoreList) {
			registeredIgnoreLists[control] = ignoreList;
		}
		public void UnregisterIgnoreList(object control) {
			registeredIgnoreLists.Remove(control);
		}
		public void Ignore(object control, string word, Position start, Position end) {
			GetIgnoreList(control).Occurrences.Add(Tuple.Create(word, start.ToInt(), end.ToInt()));
		}
		public void IgnoreAll(object control, string word) {
			GetIgnoreList(control).Words.Add(word);
		}
		internal bool IsIgnored(object control, string word, Position start, Position end) {
			IIgnoreList registered;
			return GetIgnoreList(control).Contains(word, start, end) || registeredIgnoreLists.TryGetValue(control ?? this, out registered) && registered.Contains(word, start, end);
		}
		IgnoreList GetIgnoreList(object control) {
			return GetOrAdd(ignoreLists, control ?? this, () => new IgnoreList());
		}
		public bool CanAddToDictionary() {
			return CanAddToDictionary(Culture);
		}
		public bool CanAddToDictionary(CultureInfo culture) {
			return new DictionaryHelper(Dictionaries, culture).GetCustomDictionary() != null;
		}
		public void AddToDictionary(string word) {
			AddToDictionary(word, Culture);
		}
		public void AddToDictionary(string word, CultureInfo culture) {
			SpellCheckerCustomDictionary dictionary = new DictionaryHelper(Dictionaries, culture).GetCustomDictionary();
			if(dictionary == null)
				return;
			dictionary.AddWord(word);
			if(WordAdded != null)
				WordAdded(this, new WordAddedEventArgs(word));
			Raise(CustomDictionaryChanged);
		}
		public string[] GetSuggestions(string word, CultureInfo culture) {
			return new DictionaryHelper(Dictionaries, culture).GetSuggestions(word);
		}
		public IEnumerable<SpellCheckerCommand> GetCommandsByError(OperationManager operationManager, SpellCheckErrorBase error) {
			var commands = GetSuggestions(error.Word, error.Culture)
				.Select(suggestion => new SpellCheckerCommand(suggestion, () => operationManager.Replace(error, suggestion))).ToList();
			commands.Add(new SpellCheckerCommand("Ignore", () => operationManager.Ignore(error)));
			commands.Add(new SpellCheckerCommand("Ignore All", () => operationManager.IgnoreAll(error)));
			if(CanAddToDictionary(error.Culture))
				commands.Add(new SpellCheckerCommand("Add to Dictionary", () => operationManager.AddToDictionary(error)));
			return commands;
		}
		internal void RaiseAfterCheckWord(string word) {
			if(AfterCheckWord != null)
				AfterCheckWord(this, new AfterCheckWordEventArgs(word));
		}
		void Raise(EventHandler handler) {
			if(handler != null)
				handler(this, EventArgs.Empty);
		}
		static T GetOrAdd<T>(Dictionary<object, T> items, object key, Func<T> create) {
			T item;
			if(!items.TryGetValue(key, out item))
				items[key] = item = create();
			return item;
		}
		class IgnoreList : IIgnoreList {
			public readonly HashSet<string> Words = new HashSet<string>();
			public readonly HashSet<Tuple<string, int, int>> Occurrences = new HashSet<Tuple<string, int, int>>();
			public bool Contains(string word, Position start, Position end) {
				return Words.Contains(word) || Occurrences.Contains(Tuple.Create(word, start.ToInt(), end.ToInt()));
			}
		}
		class TextController : ISpellCheckTextController {
			public TextController(string text) {
				Text = text;
			}
			public string Text { get; private set; }
			public void ReplaceWord(Position start, Position finish, string word) {
				Text = Text.Remove(start.ToInt(), finish.ToInt() - start.ToInt()).Insert(start.ToInt(), word);
			}
		}
	}
}
