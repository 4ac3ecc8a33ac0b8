/*
 * Small data classes for underlines: an ErrorBox is one segment between two points, chained
 * through Next when an error is drawn in several pieces; ErrorInfo ties a chain to an error's
 * start and finish positions; Interval is a position range.
 */
namespace DevExpress.Xpf.SpellChecker.Native {
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	internal class ErrorBox {
		public ErrorBox(Point leadingEdge, Point trailingEdge) {
			LeadingEdge = leadingEdge;
			TrailingEdge = trailingEdge;
		}
		public Point LeadingEdge { get; private set; }
		public Point TrailingEdge { get; private set; }
		public ErrorBox Next { get; set; }
		/// <summary>
		/// Orders boxes top to bottom, then left to right, by leading edge.
		/// </summary>
		public int CompareTo(ErrorBox box) {
			int result = ErrorBoxesCalculator.CompareCoordinates(LeadingEdge.Y, box.LeadingEdge.Y);
			return result != 0 ? result : ErrorBoxesCalculator.CompareCoordinates(LeadingEdge.X, box.LeadingEdge.X);
		}
	}
	internal class ErrorInfo {
		public ErrorInfo(ErrorBox box, int start, int finish) {
			Box = box;
			Start = start;
			Finish = finish;
		}
		public ErrorBox Box { get; private set; }
		public int Start { get; private set; }
		public int Finish { get; private set; }
	}
	internal class Interval {
		public Interval(int start, int end) {
			Start = start;
			End = end;
		}
		public int Start { get; private set; }
		public int End { get; private set; }
		public bool IntersectsWith(int start, int end) {
			// Both ends are inclusive: 3 to 5 meets 5 to 8 but not 6 to 8.
			return start <= End && end >= Start;
		}
	}
	internal delegate void EditorTextChangedEventHandler(object sender, EditorTextChangedEventArgs e);
	internal class EditorTextChangedEventArgs : System.EventArgs {
		public EditorTextChangedEventArgs(List<TextChange> changes) {
			Changes = changes;
		}
		public List<TextChange> Changes { get; private set; }
	}
}
