/*
 * Stand-in for the dictionaries of the maker's spell-check engine (DevExpress.XtraSpellChecker):
 * word lists, a custom dictionary that appends added words to its file, ISpell word lists, and
 * Hunspell / OpenOffice dictionaries handed on to the WeCantSpell.Hunspell package.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using WeCantSpell.Hunspell;

namespace DevExpress.XtraSpellChecker {
	public interface ISpellCheckerDictionary {
		CultureInfo Culture { get; }
		bool Contains(string word);
	}
	public class DictionaryLoadingEventAgrs : EventArgs {
		public bool Handled { get; set; }
	}
	public class DictionaryCollection : Collection<DictionaryBase> { }
	public abstract class DictionaryBase : ISpellCheckerDictionary {
		public CultureInfo Culture { get; set; }
		public bool Loaded { get; protected set; }
		public event EventHandler<DictionaryLoadingEventAgrs> DictionaryLoading;
		internal void EnsureLoaded() {
			if(Loaded || DictionaryLoading == null)
				return;
			var e = new DictionaryLoadingEventAgrs();
			DictionaryLoading(this, e);
			Loaded |= e.Handled;
		}
		public abstract bool Contains(string word);
		public abstract IEnumerable<string> GetSuggestions(string word);
	}
	public class SpellCheckerDictionary : DictionaryBase {
		const int MaxSuggestionDistance = 2;
		readonly HashSet<string> words = new HashSet<string>();
		readonly HashSet<string> lowerCaseWords = new HashSet<string>();
		public bool CaseSensitive { get; set; }
		public Encoding Encoding { get; set; }
		public string Alphabet { get; private set; }
		public string DictionaryPath { get; set; }
		public void Load(Stream dictionary, Stream alphabet) {
			LoadWords(dictionary, line => line);
			Alphabet = ReadLines(alphabet).FirstOrDefault();
		}
		protected void LoadWords(Stream dictionary, Func<string, string> getWord) {
			words.Clear();
			lowerCaseWords.Clear();
			foreach(string line in ReadLines(dictionary))
				AddWordCore(getWord(line).Trim());
			Loaded = true;
		}
		protected void AddWordCore(string word) {
			if(word.Length == 0)
				return;
			words.Add(word);
			lowerCaseWords.Add(word.ToLowerInvariant());
		}
		public override bool Contains(string word) {
			return CaseSensitive ? words.Contains(word) : lowerCaseWords.Contains(word.ToLowerInvariant());
		}
		public override IEnumerable<string> GetSuggestions(string word) {
			return words.Select(w => new { Word = w, Distance = GetDistance(word.ToLowerInvariant(), w.ToLowerInvariant()) })
				.Where(x => x.Distance <= MaxSuggestionDistance).OrderBy(x => x.Distance).ThenBy(x => x.Word).Select(x => x.Word);
		}
		IEnumerable<string> ReadLines(Stream stream) {
			if(stream == null)
				yield break;
			var reader = new StreamReader(stream, Encoding ?? Encoding.UTF8);
			for(string line = reader.ReadLine(); line != null; line = reader.ReadLine())
				yield return line;
		}
		static int GetDistance(string a, string b) {
			var row = Enumerable.Range(0, b.Length + 1).ToArray();
			for(int i = 1; i <= a.Length; i++) {
				int diagonal = row[0];
				row[0] = i;
				for(int j = 1; j <= b.Length; j++) {
					int above = row[j];
					row[j] = Math.Min(Math.Min(row[j] + 1, row[j - 1] + 1), diagonal + (a[i - 1] == b[j - 1] ? 0 : 1));
					diagonal = above;
				}
			}
			return row[b.Length];
		}
	}
	public class SpellCheckerCustomDictionary : SpellCheckerDictionary {
		public void AddWord(string word) {
			AddWordCore(word);
			if(!string.IsNullOrEmpty(DictionaryPath))
				File.AppendAllText(DictionaryPath, word + Environment.NewLine, Encoding ?? Encoding.UTF8);
		}
	}
	public class SpellCheckerISpellDictionary : SpellCheckerDictionary {
		/// <summary>
		/// This stub keeps only the part of each line before '/' and ignores the affix and alphabet
		/// streams, so only the stems count as known words; the DevExpress ISpell dictionary
		/// applies the affix rules to accept the inflected forms as well.
		/// </summary>
		public virtual void LoadFromStream(Stream dictionary, Stream affixes, Stream alphabet) {
			LoadWords(dictionary, line => line.Split('/')[0]);
		}
	}
	public class SpellCheckerOpenOfficeDictionary : SpellCheckerISpellDictionary {
		readonly HunspellDictionary hunspell = new HunspellDictionary();
		public override void LoadFromStream(Stream dictionary, Stream affixes, Stream alphabet) {
			hunspell.LoadFromStream(dictionary, affixes);
			Loaded = true;
		}
		public override bool Contains(string word) {
			return hunspell.Contains(word);
		}
		public override IEnumerable<string> GetSuggestions(string word) {
			return hunspell.GetSuggestions(word);
		}
	}
	public class HunspellDictionary : DictionaryBase {
		WordList wordList;
		public void LoadFromStream(Stream dictionary, Stream grammar) {
			wordList = WordList.CreateFromStreams(dictionary, grammar);
			Loaded = true;
		}
		public override bool Contains(string word) {
			return wordList.Check(word);
		}
		public override IEnumerable<string> GetSuggestions(string word) {
			return wordList.Suggest(word);
		}
	}
}
