/*
 * Dictionary list that applies each insert, remove, replace and clear to the spell checker's own
 * DictionaryCollection at the same index, except in design mode, where only this list changes. The
 * local change happens first, so if it throws, the checker's list is left untouched.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.XtraSpellChecker;
namespace DevExpress.Xpf.SpellChecker {
	public class SpellCheckerDictionaryCollection : System.Collections.ObjectModel.Collection<object> {
		private readonly DevExpress.XtraSpellChecker.DictionaryCollection dictionaries;
		private readonly bool isInDesignMode;

		internal SpellCheckerDictionaryCollection(DevExpress.XtraSpellChecker.DictionaryCollection dictionaries, bool isInDesignMode) {
			this.dictionaries = dictionaries;
			this.isInDesignMode = isInDesignMode;
		}

		/// <summary>
		/// Exposed as a non-generic IList so the object items pass through unchanged.
		/// </summary>
		private System.Collections.IList Dictionaries { get { return dictionaries; } }
		private bool IsInDesignMode { get { return isInDesignMode; } }
		
		protected override void InsertItem(int index, object item) {
			base.InsertItem(index, item);
			if (!IsInDesignMode)
				Dictionaries.Insert(index, item);
		}
		protected override void RemoveItem(int index) {
			base.RemoveItem(index);
			if (!IsInDesignMode)
				Dictionaries.RemoveAt(index);
		}
		protected override void ClearItems() {
			base.ClearItems();
			if (!IsInDesignMode)
				Dictionaries.Clear();
		}
		protected override void SetItem(int index, object item) {
			base.SetItem(index, item);
			if (!IsInDesignMode)
				Dictionaries[index] = item;
		}
	}
}
