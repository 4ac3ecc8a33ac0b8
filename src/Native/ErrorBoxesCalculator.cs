/*
 * Computes on-screen rectangles for spelling errors in an editor and caches them between edits.
 * With an empty cache, errors are processed on the dispatcher in time-sliced chunks, and the
 * callback gets the growing list after each chunk. With a cache, three passes share one
 * ErrorBoxesIterator over the cached list. The first reuses boxes for errors ending before the
 * line above the change. The second measures errors again until one matches a cached box, and the
 * third pairs the remaining cached boxes with the remaining errors in order. The cache is replaced
 * only when every error produced a box.
 */
namespace DevExpress.Xpf.SpellChecker.Native {
	using DevExpress.XtraSpellChecker.Rules;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Windows;
	using System.Windows.Threading;
	internal class ErrorBoxesCalculator {
		/// <summary>
		/// Milliseconds of work allowed per dispatcher call during a full recalculation before
		/// yielding.
		/// </summary>
		const int BoxesCalculationInterval = 30;
		IEditControlAdapter adapter;
		/// <summary>
		/// Boxes from the last saved calculation, one per error in error order; the incremental
		/// passes pair them with errors by position.
		/// </summary>
		List<ErrorBox> cachedBoxes;
		List<ErrorInfo> currentBoxes;
		/// <summary>
		/// Editor line count after the last calculation; a cached box below the change is accepted
		/// as a match only when the count is unchanged.
		/// </summary>
		int cachedLinesCount;
		public ErrorBoxesCalculator(IEditControlAdapter adapter) {
			this.adapter = adapter;
			this.currentBoxes = new List<ErrorInfo>();
			this.cachedBoxes = new List<ErrorBox>();
		}
		IEditControlAdapter Adapter { get { return adapter; } }
		internal List<ErrorBox> CachedBoxes { get { return cachedBoxes; } }
		internal List<ErrorInfo> CurrentBoxes { get { return currentBoxes; } }
		protected virtual DispatcherPriority CalculationPriority { get { return DispatcherPriority.ApplicationIdle; } }
		int CachedLinesCount { get { return cachedLinesCount; } set { cachedLinesCount = value; } }
		bool IsCalculationStarted { get; set; }
		bool IsCalculationCanceled { get; set; }
		/// <summary>
		/// Incremented by each full recalculation; queued chunks carry the id they started with and
		/// stop when it no longer matches, so a newer run supersedes older ones.
		/// </summary>
		int CalculationId { get; set; }
		/// <summary>
		/// Compares after rounding to whole units, midpoints away from zero: 10.5 and 10.6 both
		/// become 11 and compare equal, while 10.4 (10) against 10.5 (11) gives -1.
		/// </summary>
		public static int CompareCoordinates(double val1, double val2) {
			const MidpointRounding midpointRounding = MidpointRounding.AwayFromZero;
			var roundedVal1 = Math.Round(val1, midpointRounding);
			var roundedVal2 = Math.Round(val2, midpointRounding);
			if(roundedVal1 > roundedVal2)
				return 1;
			if(roundedVal1 < roundedVal2)
				return -1;
			return 0;
		}
		void StartAllBoxesCalculation() {
			IsCalculationStarted = true;
			IsCalculationCanceled = false;
			CalculationId++;
		}
		void FinishAllBoxesCalculation() {
			IsCalculationStarted = false;
		}
		/// <summary>
		/// Only flags a running full recalculation; the pending chunk sees the flag on its next
		/// loop check and returns without calling back.
		/// </summary>
		public void CancelAllBoxesCalculation() {
			if(IsCalculationStarted)
				IsCalculationCanceled = true;
		}
		public virtual void CalculateErrorBoxes(SpellCheckErrorBase[] errors, Interval changedTextInterval, Interval visibleTextInterval, Action<List<ErrorInfo>> callback) {
			CurrentBoxes.Clear();
			CancelAllBoxesCalculation();
			if(CachedBoxes.Count > 0) {
				ErrorBoxesIterator iterator = new ErrorBoxesIterator(CachedBoxes);
				// The passes must run in this order: each returns the error index where the next
				// starts, and all advance the same iterator.
				int beforeChangedTextIndex = CalculateBoxesBeforeChangedText(errors, changedTextInterval.Start, iterator);
				int atChangedTextIndex = CalculateBoxesAtChangedText(errors, changedTextInterval.End, visibleTextInterval, iterator, beforeChangedTextIndex);
				CalculateBoxesAfterChangedText(errors, iterator, atChangedTextIndex);
				SaveCurrentBoxesToCache(errors.Length);
				callback(CurrentBoxes);
			} else {
				RecalculateAllBoxes(errors, visibleTextInterval, callback);
			}
			// In the full path this is stored at once, before any chunk has run.
			this.CachedLinesCount = this.Adapter.GetLinesCount();
		}
		void RecalculateAllBoxes(SpellCheckErrorBase[] errors, Interval visibleTextInterval, Action<List<ErrorInfo>> callback) {
			StartAllBoxesCalculation();
			// Captured now so chunks queued from this run can tell when a newer run has started.
			int calculationId = CalculationId;
			this.Adapter.Dispatcher.BeginInvoke(
				(Action)(() => RecalculateAllBoxesCore(errors, 0, visibleTextInterval, callback, calculationId)), CalculationPriority);
		}
		/// <summary>
		/// Example: an error from 5 with finish 9 becomes inclusive characters 5..8, is clipped to
		/// the visible interval, measured from the leading edge of 5 to the trailing edge of 8, and
		/// stored as 5..9 again. Errors outside the visible interval or yielding no box are
		/// skipped, which keeps the cache from being refreshed.
		/// </summary>
		void RecalculateAllBoxesCore(SpellCheckErrorBase[] errors, int index, Interval visibleTextInterval, Action<List<ErrorInfo>> callback, int calculationId) {
			int i = index;
			var sw = Stopwatch.StartNew();
			while(sw.ElapsedMilliseconds < BoxesCalculationInterval && i < errors.Length) {
				if(IsCalculationCanceled || calculationId != CalculationId)
					return;
				int start = errors[i].StartPosition.ToInt();
				int end = errors[i].FinishPosition.ToInt() - 1;
				bool intersects = visibleTextInterval.IntersectsWith(start, end);
				if(intersects) {
					start = Math.Max(start, visibleTextInterval.Start);
					end = Math.Min(end, visibleTextInterval.End);
					ErrorBox boxes = GetErrorBoxesFromCharactersPositions(start, end);
					if(boxes != null) {
						CurrentBoxes.Add(new ErrorInfo(boxes, start, end + 1));
					}
				}
				i++;
			}
			sw.Stop();
			// The same list instance is handed over after each chunk, so the callback sees partial
			// results that keep growing.
			callback(CurrentBoxes);
			if(i < errors.Length) {
				this.Adapter.Dispatcher.BeginInvoke(
					(Action)(() => RecalculateAllBoxesCore(errors, i, visibleTextInterval, callback, calculationId)), CalculationPriority);
			} else {
				SaveCurrentBoxesToCache(errors.Length);
				FinishAllBoxesCalculation();
			}
		}
		protected virtual int CalculateBoxesBeforeChangedText(SpellCheckErrorBase[] errors, int changingStart, ErrorBoxesIterator iterator) {
			int changedTextLineIndex = Adapter.GetLineIndex(changingStart);
			if(changedTextLineIndex > 0)
				changedTextLineIndex--;
			int changedTextLineStart = Adapter.GetLineStartPosition(changedTextLineIndex);
			for(int i = 0; i < errors.Length; i++) {
				int start = errors[i].StartPosition.ToInt();
				int finish = errors[i].FinishPosition.ToInt();
				if(changedTextLineStart <= finish) {
					return i;
				}
				CurrentBoxes.Add(new ErrorInfo(iterator.CurrentItem, start, finish));
				iterator.MoveNext();
			}
			return errors.Length;
		}
		/// <summary>
		/// Errors whose clipped start lies at or before the end of the change's last line are
		/// always measured again. Below that, if the line count is unchanged and a fresh box equals
		/// a cached one, the index is returned without adding that error, and the next pass takes
		/// its box from the iterator. If nothing matches, all errors are measured and the iterator
		/// moves to the end.
		/// </summary>
		protected virtual int CalculateBoxesAtChangedText(SpellCheckErrorBase[] errors, int changingFinish, Interval visibleTextInterval, ErrorBoxesIterator iterator, int errorIndex) {
			int changedTextLineIndex = Adapter.GetLineIndex(changingFinish);
			int changedTextFinishPos = Adapter.GetLineFinishPosition(changedTextLineIndex);
			int linesCount = Adapter.GetLinesCount();
			for(int i = errorIndex; i < errors.Length; i++) {
				SpellCheckErrorBase error = errors[i];
				int start = error.StartPosition.ToInt();
				int finish = error.FinishPosition.ToInt();
				int startPosition = Math.Max(start, visibleTextInterval.Start);
				int finishPosition = Math.Min(finish - 1, visibleTextInterval.End);
				ErrorBox boxes = GetErrorBoxesFromCharactersPositions(startPosition, finishPosition);
				if(boxes != null) {
					if(startPosition <= changedTextFinishPos) {
						CurrentBoxes.Add(new ErrorInfo(boxes, start, finish));
					} else {
						if(CachedLinesCount != 0 && CachedLinesCount == linesCount && BoxContainsInCache(boxes, iterator)) {
							return i;
						}
						CurrentBoxes.Add(new ErrorInfo(boxes, start, finish));
					}
				}
			}
			iterator.MoveToEnd();
			return errors.Length;
		}
		/// <summary>
		/// Pairs the remaining cached boxes with the remaining errors by order, stopping at
		/// whichever runs out first; start and finish come from the current error.
		/// </summary>
		protected virtual void CalculateBoxesAfterChangedText(SpellCheckErrorBase[] errors, ErrorBoxesIterator iterator, int errorIndex) {
			if(iterator.CurrentIndex == CachedBoxes.Count || errors.Length == 0)
				return;
			int count = CachedBoxes.Count;
			for(int i = iterator.CurrentIndex; i < count && errorIndex < errors.Length; i++) {
				SpellCheckErrorBase error = errors[errorIndex++];
				int start = error.StartPosition.ToInt();
				int finish = error.FinishPosition.ToInt();
				CurrentBoxes.Add(new ErrorInfo(CachedBoxes[i], start, finish));
			}
		}
		/// <summary>
		/// Treats the cache as ordered by CompareTo: it advances the shared iterator past smaller
		/// boxes and stops at the first larger one, leaving the iterator there for later calls.
		/// </summary>
		bool BoxContainsInCache(ErrorBox box, ErrorBoxesIterator iterator) {
			while(iterator.CurrentItem != null) {
				int compareResult = iterator.CurrentItem.CompareTo(box);
				if(compareResult == 0)
					return true;
				if(compareResult > 0)
					break;
				iterator.MoveNext();
			}
			return false;
		}
		/// <summary>
		/// Returns null when the end edge has a negative X or lies left of the start on the same
		/// row. A multi-line error becomes a chain through Next: the first line from the start to
		/// that line's last character, each middle line whole, and the last line from its first
		/// character to the end.
		/// </summary>
		ErrorBox GetErrorBoxesFromCharactersPositions(int startPosition, int finishPosition) {
			Point leadingEdge = Adapter.GetCharacterLeadingEdge(startPosition);
			Point trailingEdge = Adapter.GetCharacterTrailingEdge(finishPosition);
			if(leadingEdge.X < 0)
				leadingEdge.X = ((EditControlAdapterBase)Adapter).Editor.Padding.Left;
			bool isOneLine = CompareCoordinates(leadingEdge.Y, trailingEdge.Y) == 0;
			if(trailingEdge.X < 0 || (trailingEdge.X < leadingEdge.X && isOneLine))
				return null;
			if(isOneLine || Adapter.IsCharactersInSameLine(startPosition, finishPosition))
				return new ErrorBox(leadingEdge, trailingEdge);
			else {
				int firstLineIndex = Adapter.GetLineIndex(startPosition);
				int lastLineIndex = Adapter.GetLineIndex(finishPosition);
				int charIndex;
				int lineFinishPosition = Adapter.GetLineFinishPosition(firstLineIndex);
				ErrorBox res = new ErrorBox(leadingEdge, Adapter.GetCharacterTrailingEdge(lineFinishPosition));
				ErrorBox lastNextBox = res;
				for(int i = (firstLineIndex + 1); i < lastLineIndex; i++) {
					charIndex = Adapter.GetLineStartPosition(i);
					lineFinishPosition = Adapter.GetLineFinishPosition(i);
					Point currentLeadingEdge = Adapter.GetCharacterLeadingEdge(charIndex);
					Point currentTrailingEdge = Adapter.GetCharacterTrailingEdge(lineFinishPosition);
					lastNextBox.Next = new ErrorBox(currentLeadingEdge, currentTrailingEdge);
					lastNextBox = lastNextBox.Next;
				}
				charIndex = Adapter.GetLineStartPosition(lastLineIndex);
				lastNextBox.Next = new ErrorBox(Adapter.GetCharacterLeadingEdge(charIndex), trailingEdge);
				return res;
			}
		}
		/// <summary>
		/// Each error adds at most one box, so the count reaches errorsCount only when every error
		/// got a box; otherwise the old cache stays.
		/// </summary>
		void SaveCurrentBoxesToCache(int errorsCount) {
			if(CurrentBoxes.Count >= errorsCount) {
				InvalidateCache();
				this.CachedBoxes.AddRange(CurrentBoxes.Select(errorInfo => errorInfo.Box));
			}
		}
		internal void InvalidateCache() {
			CachedBoxes.Clear();
		}
	}
}
