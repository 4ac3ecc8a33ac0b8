/*
 * Converts between plain-text character positions and screen geometry for the two supported
 * editors. Create picks RichTextBoxAdapter for a RichTextBox, TextBoxAdapter for a TextBox, and
 * null otherwise. TextBoxAdapter uses TextBox character indices directly. RichTextBoxAdapter
 * counts a position as the characters of document text before a TextPointer and keeps a
 * per-character pointer table that each text change discards.
 */
namespace DevExpress.Xpf.SpellChecker.Native {
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Threading;
	using DevExpress.XtraSpellChecker;
	using DevExpress.XtraSpellChecker.Parser;
	internal interface IEditControlAdapter {
		Dispatcher Dispatcher { get; }
		int GetLinesCount();
		int GetLineIndex(int position);
		int GetLineStartPosition(int lineIndex);
		int GetLineFinishPosition(int lineIndex);
		Point GetCharacterLeadingEdge(int position);
		Point GetCharacterTrailingEdge(int position);
		bool IsCharactersInSameLine(int position1, int position2);
		Position GetPositionFromPoint(Point point);
	}
	internal abstract class EditControlAdapterBase : IEditControlAdapter, ISpellCheckTextController {
		protected EditControlAdapterBase(Control editor) {
			Editor = editor;
		}
		public Control Editor { get; private set; }
		public Dispatcher Dispatcher { get { return Editor.Dispatcher; } }
		public abstract string Text { get; }
		public abstract int GetLinesCount();
		public abstract int GetLineIndex(int position);
		public abstract int GetLineStartPosition(int lineIndex);
		public abstract int GetLineFinishPosition(int lineIndex);
		public abstract Point GetCharacterLeadingEdge(int position);
		public abstract Point GetCharacterTrailingEdge(int position);
		public abstract Position GetPositionFromPoint(Point point);
		public abstract void ReplaceWord(Position start, Position finish, string word);
		public abstract Interval GetVisibleInterval();
		/// <summary>
		/// Clamps an edit offset to the text length; e.g. offset 50 in 40-character text gives 40.
		/// </summary>
		public virtual int GetPositionFromOffset(int offset) {
			return Math.Min(offset, Text.Length);
		}
		public bool IsCharactersInSameLine(int position1, int position2) {
			return GetLineIndex(position1) == GetLineIndex(position2);
		}
		public static EditControlAdapterBase Create(Control editor) {
			if(editor is RichTextBox)
				return new RichTextBoxAdapter((RichTextBox)editor);
			return editor is TextBox ? new TextBoxAdapter((TextBox)editor) : null;
		}
	}
	internal class TextBoxAdapter : EditControlAdapterBase {
		public TextBoxAdapter(TextBox editor) : base(editor) { }
		TextBox TextBox { get { return (TextBox)Editor; } }
		public override string Text { get { return TextBox.Text; } }
		public override int GetLinesCount() {
			return TextBox.LineCount;
		}
		public override int GetLineIndex(int position) {
			return TextBox.GetLineIndexFromCharacterIndex(position);
		}
		public override int GetLineStartPosition(int lineIndex) {
			return TextBox.GetCharacterIndexFromLineIndex(lineIndex);
		}
		public override int GetLineFinishPosition(int lineIndex) {
			// Start plus line length minus one is the line's last character index; a line starting
			// at 10 with length 5 ends at 14.
			return GetLineStartPosition(lineIndex) + TextBox.GetLineLength(lineIndex) - 1;
		}
		public override Point GetCharacterLeadingEdge(int position) {
			return TextBox.GetRectFromCharacterIndex(position).BottomLeft;
		}
		public override Point GetCharacterTrailingEdge(int position) {
			// The trailing-edge rectangle is requested, so its right side marks where the
			// character ends.
			return TextBox.GetRectFromCharacterIndex(position, true).BottomRight;
		}
		public override Position GetPositionFromPoint(Point point) {
			// Without snapping, a point off any character gives -1, returned as null.
			int index = TextBox.GetCharacterIndexFromPoint(point, false);
			return index < 0 ? null : new IntPosition(index);
		}
		public override void ReplaceWord(Position start, Position finish, string word) {
			// Finish is exclusive: start 4 and finish 9 select 5 characters, which SelectedText
			// then replaces.
			TextBox.Select(start.ToInt(), finish.ToInt() - start.ToInt());
			TextBox.SelectedText = word;
		}
		public override Interval GetVisibleInterval() {
			int first = TextBox.GetFirstVisibleLineIndex();
			int last = TextBox.GetLastVisibleLineIndex();
			// Without layout the line indices are -1, and Interval(0, -1) has End below Start, so
			// no range with a non-negative start meets it.
			return first < 0 || last < 0 ? new Interval(0, -1) : new Interval(GetLineStartPosition(first), GetLineFinishPosition(last));
		}
	}
	internal class RichTextBoxAdapter : EditControlAdapterBase {
		List<TextPointer> pointers;
		public RichTextBoxAdapter(RichTextBox editor) : base(editor) {
			// Any text change drops the pointer table so Pointers rebuilds it on next use.
			editor.TextChanged += (s, e) => pointers = null;
		}
		RichTextBox RichTextBox { get { return (RichTextBox)Editor; } }
		FlowDocument Document { get { return RichTextBox.Document; } }
		public override string Text { get { return new TextRange(Document.ContentStart, Document.ContentEnd).Text; } }
		List<TextPointer> Pointers {
			get {
				if(pointers == null) {
					pointers = new List<TextPointer>();
					TextPointer pointer = Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
					for(TextPointer next; pointer != null; pointer = next) {
						next = pointer.GetNextInsertionPosition(LogicalDirection.Forward);
						// Each insertion position is repeated once per character of text up to the
						// next one, so a list index equals a text position; a step with no text
						// adds nothing, and the final position is added once.
						int length = next == null ? 1 : new TextRange(pointer, next).Text.Length;
						for(int i = 0; i < length; i++)
							pointers.Add(pointer);
					}
				}
				return pointers;
			}
		}
		TextPointer GetPointer(int position) {
			// Positions are clamped into the table, so out-of-range values map to its first or
			// last pointer.
			return Pointers[Math.Max(0, Math.Min(position, Pointers.Count - 1))];
		}
		int GetPosition(TextPointer pointer) {
			return new TextRange(Document.ContentStart, pointer).Text.Length;
		}
		public override int GetPositionFromOffset(int offset) {
			// Here the offset is a TextPointer symbol offset; one past the end maps to ContentEnd
			// before conversion to a text position.
			return GetPosition(Document.ContentStart.GetPositionAtOffset(offset) ?? Document.ContentEnd);
		}
		public override int GetLinesCount() {
			int count;
			// Moving forward as far as possible reports the lines crossed; the first line adds
			// one.
			Document.ContentStart.GetLineStartPosition(int.MaxValue, out count);
			return count + 1;
		}
		public override int GetLineIndex(int position) {
			int count;
			// Moving back as far as possible gives a negative count; a position on the third line
			// reports -2, returned as 2.
			GetPointer(position).GetLineStartPosition(-int.MaxValue, out count);
			return -count;
		}
		public override int GetLineStartPosition(int lineIndex) {
			TextPointer start = Document.ContentStart.GetLineStartPosition(lineIndex);
			// A line past the last has no start pointer and maps to the table length, so the last
			// line's finish is the final position.
			return start == null ? Pointers.Count : GetPosition(start);
		}
		public override int GetLineFinishPosition(int lineIndex) {
			return GetLineStartPosition(lineIndex + 1) - 1;
		}
		public override Point GetCharacterLeadingEdge(int position) {
			return GetPointer(position).GetCharacterRect(LogicalDirection.Forward).BottomLeft;
		}
		public override Point GetCharacterTrailingEdge(int position) {
			// The edge is taken from the next position looking backward, which is where this
			// character ends.
			return GetPointer(position + 1).GetCharacterRect(LogicalDirection.Backward).BottomRight;
		}
		public override Position GetPositionFromPoint(Point point) {
			TextPointer pointer = RichTextBox.GetPositionFromPoint(point, false);
			return pointer == null ? null : new IntPosition(GetPosition(pointer));
		}
		public override void ReplaceWord(Position start, Position finish, string word) {
			new TextRange(GetPointer(start.ToInt()), GetPointer(finish.ToInt())).Text = word;
		}
		public override Interval GetVisibleInterval() {
			// Snapping to the nearest position yields pointers even when the corners fall outside
			// text.
			TextPointer first = RichTextBox.GetPositionFromPoint(new Point(0, 0), true);
			TextPointer last = RichTextBox.GetPositionFromPoint(new Point(RichTextBox.ActualWidth, RichTextBox.ActualHeight), true);
			return new Interval(GetPosition(first), GetPosition(last));
		}
	}
}
