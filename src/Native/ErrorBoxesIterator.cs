/*
 * Steps by index through the list of error boxes it is given, for ErrorBoxesCalculator's passes;
 * CurrentItem yields null once the index reaches the count, which MoveToEnd sets and MoveNext
 * never exceeds.
 */
namespace DevExpress.Xpf.SpellChecker.Native {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	internal class ErrorBoxesIterator {
		List<ErrorBox> items;
		int currentIndex;
		public ErrorBoxesIterator(List<ErrorBox> items) {
			this.items = items;
		}
		List<ErrorBox> Items { get { return items; } }
		public int CurrentIndex { get { return currentIndex; } }
		public ErrorBox CurrentItem {
			get { return CurrentIndex < Items.Count ? Items[CurrentIndex] : null; }
		}
		public void MoveToEnd() {
			currentIndex = Items.Count;
		}
		public bool MoveNext() {
			if(currentIndex >= Items.Count)
				return false;
			currentIndex++;
			return true;
		}
		public void Reset() {
			currentIndex = 0;
		}
	}
}
