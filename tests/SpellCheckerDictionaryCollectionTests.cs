/*
 * Checks that the dictionary collection copies each Add, Insert, indexer set, RemoveAt and Clear,
 * in order, into the DictionaryCollection it wraps. With its second constructor argument true, it
 * keeps items only in itself.
 */
using DevExpress.Xpf.SpellChecker;
using DevExpress.XtraSpellChecker;
using Xunit;

namespace Tests {
	public class SpellCheckerDictionaryCollectionTests {
		[Fact]
		public void ChangesReachTheCheckersDictionaries() {
			var dictionaries = new DictionaryCollection();
			// Passing false sends each change below straight to dictionaries, so each assert
			// checks it after one edit.
			var collection = new SpellCheckerDictionaryCollection(dictionaries, false);
			SpellCheckerDictionary first = new SpellCheckerDictionary(), second = new SpellCheckerDictionary(), third = new SpellCheckerDictionary();
			collection.Add(first);
			collection.Insert(0, second);
			Assert.Equal(new[] { second, first }, dictionaries);
			collection[1] = third;
			Assert.Equal(new[] { second, third }, dictionaries);
			collection.RemoveAt(0);
			Assert.Equal(new[] { third }, dictionaries);
			collection.Clear();
			Assert.Empty(dictionaries);
		}
		[Fact]
		public void DesignModeLeavesTheCheckersDictionariesAlone() {
			var dictionaries = new DictionaryCollection();
			var collection = new SpellCheckerDictionaryCollection(dictionaries, true);
			collection.Add(new SpellCheckerDictionary());
			Assert.Single(collection);
			Assert.Empty(dictionaries);
		}
	}
}
