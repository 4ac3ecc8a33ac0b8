/*
 * Tests how the spell checker's error boxes are compared, walked and reused. Coordinates are
 * compared after rounding. An iterator walks a box list one step past its last item. A calculator
 * subclass exposes the protected rebuild step so that reuse of cached boxes can be checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.SpellChecker.Native;
using DevExpress.XtraSpellChecker.Rules;
using Xunit;

namespace Tests {
	public class ErrorBoxesTests {
		[Fact]
		public void CompareCoordinatesRoundsHalvesAwayFromZero() {
			// 2.5 rounds to 3 and -0.5 rounds to -1, so both pairs compare equal; 0.5 rounds to 1,
			// above 0.4's 0, and 1.49 rounds to 1, below 1.5's 2.
			Assert.Equal(0, ErrorBoxesCalculator.CompareCoordinates(2.5, 3));
			Assert.Equal(1, ErrorBoxesCalculator.CompareCoordinates(0.5, 0.4));
			Assert.Equal(0, ErrorBoxesCalculator.CompareCoordinates(-0.5, -1));
			Assert.Equal(-1, ErrorBoxesCalculator.CompareCoordinates(1.49, 1.5));
		}
		[Fact]
		public void IteratorWalksBoxesToTheEnd() {
			var boxes = new List<ErrorBox> { Box(0), Box(10) };
			var iterator = new ErrorBoxesIterator(boxes);
			Assert.Same(boxes[0], iterator.CurrentItem);
			Assert.True(iterator.MoveNext());
			Assert.Same(boxes[1], iterator.CurrentItem);
			// Stepping onto the end still returns true and leaves CurrentItem null; only the next
			// call fails, and the index stays at the count, 2.
			Assert.True(iterator.MoveNext());
			Assert.Null(iterator.CurrentItem);
			Assert.False(iterator.MoveNext());
			Assert.Equal(2, iterator.CurrentIndex);
			iterator.Reset();
			Assert.Same(boxes[0], iterator.CurrentItem);
			iterator.MoveToEnd();
			Assert.Null(iterator.CurrentItem);
		}
		[Fact]
		public void BoxesKeptAfterTheChangeTakeTheirOwnErrors() {
			var calculator = new Calculator();
			calculator.CachedBoxes.AddRange(new[] { Box(0), Box(10), Box(20) });
			var iterator = new ErrorBoxesIterator(calculator.CachedBoxes);
			// At iterator index 1 with errorIndex 1, the errors at 10 and 20 pair with cached
			// boxes 1 and 2.
			iterator.MoveNext();
			var errors = new[] { Error(0), Error(10), Error(20) };
			calculator.CalculateAfter(errors, iterator, 1);
			Assert.Equal(new[] { 10, 20 }, calculator.CurrentBoxes.Select(info => info.Start));
			Assert.Equal(new[] { calculator.CachedBoxes[1], calculator.CachedBoxes[2] }, calculator.CurrentBoxes.Select(info => info.Box));
		}
		static ErrorBox Box(double x) {
			return new ErrorBox(new Point(x, 0), new Point(x + 5, 0));
		}
		static SpellCheckErrorBase Error(int start) {
			return new SpellCheckErrorBase("wordd", start, false, null);
		}
		class Calculator : ErrorBoxesCalculator {
			/// <summary>
			/// The base constructor gets null here.
			/// </summary>
			public Calculator() : base(null) { }
			public void CalculateAfter(SpellCheckErrorBase[] errors, ErrorBoxesIterator iterator, int errorIndex) {
				CalculateBoxesAfterChangedText(errors, iterator, errorIndex);
			}
		}
	}
}
