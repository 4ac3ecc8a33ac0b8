/*
 * Stand-in for the checking part of the maker's spell-check engine (DevExpress.XtraSpellChecker
 * .Parser, .Rules, .Strategies, .Native): positions in a text, errors, the search over a text with
 * its rules, the commands for an error and the operations they carry out on the text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.XtraSpellChecker.Native;
using DevExpress.XtraSpellChecker.Parser;
using DevExpress.XtraSpellChecker.Rules;

namespace DevExpress.XtraSpellChecker.Parser {
	public abstract class Position {
		public abstract int ToInt();
		public static bool IsGreaterOrEqual(Position position, Position other) {
			return position.ToInt() >= other.ToInt();
		}
		public static bool IsLessOrEqual(Position position, Position other) {
			return position.ToInt() <= other.ToInt();
		}
	}
	public class IntPosition : Position {
		readonly int value;
		public IntPosition(int value) {
			this.value = value;
		}
		public override int ToInt() {
			return value;
		}
	}
}
namespace DevExpress.XtraSpellChecker.Rules {
	public class SpellCheckErrorBase : ISpellingErrorInfo, ICheckSpellingResult {
		public SpellCheckErrorBase(string word, int start, bool isRepeated, CultureInfo culture) {
			Word = word;
			StartPosition = new IntPosition(start);
			FinishPosition = new IntPosition(start + word.Length);
			IsRepeated = isRepeated;
			Culture = culture;
			RulesController = RulesController.Instance;
		}
		public string Word { get; private set; }
		public Position StartPosition { get; private set; }
		public Position FinishPosition { get; private set; }
		public RulesController RulesController { get; private set; }
		internal bool IsRepeated { get; private set; }
		internal CultureInfo Culture { get; private set; }
	}
	public class RulesController {
		internal static readonly RulesController Instance = new RulesController();
		public bool IsRepeatedWordError(SpellCheckErrorBase error) {
			return error.IsRepeated;
		}
		public bool IsNotInDictionaryWordError(SpellCheckErrorBase error) {
			return !error.IsRepeated;
		}
	}
}
namespace DevExpress.XtraSpellChecker.Strategies {
	public class SearchStrategy {
		static readonly Regex Words = new Regex(@"(?<uri>\b(?:[a-z][a-z0-9+.-]*://|www\.)\S+)|(?<email>[\w.+-]+@[\w-]+(?:\.[\w-]+)+)|[\p{L}\p{N}]+(?:'\p{L}+)*", RegexOptions.IgnoreCase);
		readonly SpellChecker spellChecker;
		readonly object control;
		readonly ISpellCheckTextController controller;
		readonly CultureInfo culture;
		readonly OptionsSpelling options;
		public SearchStrategy(SpellChecker spellChecker, object control, ISpellCheckTextController controller, CultureInfo culture) {
			this.spellChecker = spellChecker;
			this.control = control;
			this.controller = controller;
			this.culture = culture;
			this.options = spellChecker.GetSpellCheckerOptions(control);
			DictionaryHelper = new DictionaryHelper(spellChecker.Dictionaries, culture);
		}
		public ArrayList ErrorList { get; private set; }
		public DictionaryHelper DictionaryHelper { get; private set; }
		public void Check() {
			Check(0, int.MaxValue, false);
		}
		internal SpellCheckErrorBase Check(int from, int to, bool firstOnly) {
			spellChecker.SearchStrategy = this;
			spellChecker.IsChecking = true;
			try {
				ErrorList = new ArrayList();
				string previous = null;
				for(Match match = Words.Match(controller.Text); match.Success && match.Index + match.Length <= to; match = match.NextMatch()) {
					string word = match.Value;
					if(match.Index >= from && !IsSkipped(match)) {
						SpellCheckErrorBase error = FindError(word, previous, match.Index);
						spellChecker.RaiseAfterCheckWord(word);
						if(error != null) {
							ErrorList.Add(error);
							if(firstOnly)
								return error;
						}
					}
					previous = word;
				}
				return null;
			} finally {
				spellChecker.IsChecking = false;
			}
		}
		bool IsSkipped(Match match) {
			string word = match.Value;
			if(match.Groups["uri"].Success)
				return options.IsIgnoreUri();
			if(match.Groups["email"].Success)
				return options.IsIgnoreEmails();
			if(word.Any(char.IsDigit))
				return options.IsIgnoreWordsWithNumbers();
			if(word.Length > 1 && word.All(c => !char.IsLower(c)))
				return options.IsIgnoreUpperCaseWords();
			if(word.Skip(1).Any(char.IsUpper))
				return options.IsIgnoreMixedCaseWords();
			return false;
		}
		SpellCheckErrorBase FindError(string word, string previous, int start) {
			if(spellChecker.IsIgnored(control, word, new IntPosition(start), new IntPosition(start + word.Length)))
				return null;
			if(!DictionaryHelper.Contains(word))
				return new SpellCheckErrorBase(word, start, false, culture);
			if(!options.IsIgnoreRepeatedWords() && string.Equals(word, previous, StringComparison.CurrentCultureIgnoreCase))
				return new SpellCheckErrorBase(word, start, true, culture);
			return null;
		}
	}
	public class DictionaryHelper {
		readonly DictionaryCollection dictionaries;
		readonly CultureInfo culture;
		internal DictionaryHelper(DictionaryCollection dictionaries, CultureInfo culture) {
			this.dictionaries = dictionaries;
			this.culture = culture;
		}
		IEnumerable<DictionaryBase> GetDictionaries() {
			foreach(DictionaryBase dictionary in dictionaries.ToList()) {
				if(dictionary.Culture != null && !dictionary.Culture.Equals(CultureInfo.InvariantCulture) && !dictionary.Culture.Equals(culture))
					continue;
				dictionary.EnsureLoaded();
				if(dictionary.Loaded)
					yield return dictionary;
			}
		}
		internal bool Contains(string word) {
			return GetDictionaries().Any(dictionary => dictionary.Contains(word));
		}
		internal string[] GetSuggestions(string word) {
			return GetDictionaries().SelectMany(dictionary => dictionary.GetSuggestions(word)).Distinct().ToArray();
		}
		public SpellCheckerCustomDictionary GetCustomDictionary() {
			return GetDictionaries().OfType<SpellCheckerCustomDictionary>().FirstOrDefault();
		}
	}
}
namespace DevExpress.XtraSpellChecker.Native {
	public class OperationManager {
		readonly ISpellChecker spellChecker;
		readonly object control;
		readonly ISpellCheckTextController controller;
		public OperationManager(ISpellChecker spellChecker, object control, ISpellCheckTextController controller) {
			this.spellChecker = spellChecker;
			this.control = control;
			this.controller = controller;
		}
		public event EventHandler OperationDone;
		internal void Replace(SpellCheckErrorBase error, string word) {
			Do(() => controller.ReplaceWord(error.StartPosition, error.FinishPosition, word));
		}
		internal void Ignore(SpellCheckErrorBase error) {
			Do(() => spellChecker.Ignore(control, error.Word, error.StartPosition, error.FinishPosition));
		}
		internal void IgnoreAll(SpellCheckErrorBase error) {
			Do(() => spellChecker.IgnoreAll(control, error.Word));
		}
		internal void AddToDictionary(SpellCheckErrorBase error) {
			Do(() => spellChecker.AddToDictionary(error.Word, error.Culture));
		}
		void Do(Action operation) {
			operation();
			if(OperationDone != null)
				OperationDone(this, EventArgs.Empty);
		}
	}
}
namespace DevExpress.XtraSpellChecker {
	public class SpellCheckerCommand {
		readonly Action action;
		public SpellCheckerCommand(string caption, Action action) {
			Caption = caption;
			this.action = action;
		}
		public string Caption { get; private set; }
		public void DoCommand() {
			action();
		}
	}
	public class SuggestionCollection : Collection<string> { }
}
