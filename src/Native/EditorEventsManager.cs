/*
 * Watches a WPF editor control and turns its raw size, scroll, text and dependency-property
 * notifications into higher-level events for spell-check display code. Resizes and scrolls are
 * debounced with two dispatcher timers. The first size change in a burst raises BeginResize, and
 * each real scroll raises Scrolling. Once a timer runs out with no new change, it raises
 * FirstVisiblePositionChanged and then EndResize or Scrolled. Every outgoing event is dropped
 * while the editor has no visual parent, and ContextMenuChanged is also held back between
 * BeginUpdateMenu and EndUpdateMenu calls. Dispose detaches the handlers and stops the timers.
 */
namespace DevExpress.Xpf.SpellChecker.Native {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;
	using System.Windows.Threading;
	using DevExpress.Xpf.Bars;
	using System.Collections.Generic;
	using System.ComponentModel;
	internal class EditorEventsManager : IDisposable {
		/// <summary>
		/// Milliseconds of scroll quiet needed before Scrolled fires; ResizingInterval plays the
		/// same role for EndResize.
		/// </summary>
		internal const int ScrollingInterval = 250;
		internal const int ResizingInterval = 150;
		readonly Control editor;
		DispatcherTimer scrollingTimer;
		DispatcherTimer resizingTimer;
		/// <summary>
		/// Number of SizeChanged notifications in the current resize burst; only the first raises
		/// BeginResize, and the resize timer tick resets it to zero.
		/// </summary>
		int resizeCounter;
		/// <summary>
		/// True from the first SizeChanged until the resize timer ticks; scroll changes arriving in
		/// that window raise no Scrolling.
		/// </summary>
		bool isResizing;
		/// <summary>
		/// Nesting depth of BeginUpdateMenu calls; context menu changes are reported only while it
		/// is zero, so Begin and End calls must be paired.
		/// </summary>
		int updateCount;
		/// <summary>
		/// Every text change passed on so far; nothing here removes entries, and each TextChanged
		/// event hands subscribers this whole list rather than only the latest changes.
		/// </summary>
		List<TextChange> cachedChanges;
		public EditorEventsManager(Control editor) {
			this.editor = editor;
			this.scrollingTimer = new DispatcherTimer();
			this.scrollingTimer.Interval = new TimeSpan(0, 0, 0, 0, ScrollingInterval);
			this.resizingTimer = new DispatcherTimer();
			this.resizingTimer.Interval = new TimeSpan(0, 0, 0, 0, ResizingInterval);
			this.cachedChanges = new List<TextChange>();
			SubscribeToEvents();
		}
		protected Control Editor { get { return editor; } }
		DispatcherTimer ScrollingTimer { get { return scrollingTimer; } }
		DispatcherTimer ResizingTimer { get { return resizingTimer; } }
		bool IsResizing { get { return isResizing; } set { isResizing = value; } }
		internal List<TextChange> CachedChanges { get { return cachedChanges; } }
		public event ScrollChangedEventHandler Scrolling;
		protected virtual void RaiseScrolling(ScrollChangedEventArgs e) {
			if(Scrolling != null && IsInVisualTree())
				Scrolling(this, e);
		}
		public event EventHandler Scrolled;
		protected virtual void RaiseScrolled() {
			if(Scrolled != null && IsInVisualTree())
				Scrolled(this, EventArgs.Empty);
		}
		public event EventHandler BeginResize;
		protected virtual void RaiseBeginResize() {
			if(BeginResize != null && IsInVisualTree())
				BeginResize(this, EventArgs.Empty);
		}
		public event EventHandler EndResize;
		protected virtual void RaiseEndResize() {
			if(EndResize != null && IsInVisualTree())
				EndResize(this, EventArgs.Empty);
		}
		public event EditorTextChangedEventHandler TextChanged;
		/// <summary>
		/// Changes are appended only when a subscriber exists and the editor is in the visual tree;
		/// otherwise they are not recorded at all.
		/// </summary>
		protected virtual void RaiseTextChanged(TextChangedEventArgs e) {
			if(TextChanged != null && IsInVisualTree()) {
				this.CachedChanges.AddRange(e.Changes);
				EditorTextChangedEventArgs args = new EditorTextChangedEventArgs(CachedChanges);
				TextChanged(this, args);
			}
		}
		public event EventHandler FontChanged;
		protected virtual void RaiseFontChanged() {
			if(FontChanged != null && IsInVisualTree())
				FontChanged(this, EventArgs.Empty);
		}
		public event EventHandler CultureChanged;
		protected virtual void RaiseCultureChanged() {
			if(CultureChanged != null && IsInVisualTree())
				CultureChanged(this, EventArgs.Empty);
		}
		public event EventHandler ShowSpellCheckMenuChanged;
		protected virtual void RaiseShowSpellCheckMenuChanged() {
			if(ShowSpellCheckMenuChanged != null && IsInVisualTree())
				ShowSpellCheckMenuChanged(this, EventArgs.Empty);
		}
		public event EventHandler ContextMenuChanged;
		protected virtual void RaiseContextMenuChanged() {
			if(ContextMenuChanged != null && IsInVisualTree())
				ContextMenuChanged(this, EventArgs.Empty);
		}
		public event EventHandler FirstVisiblePositionChanged;
		protected virtual void RaiseFirstVisiblePositionChanged() {
			if(FirstVisiblePositionChanged != null && IsInVisualTree())
				FirstVisiblePositionChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Routed scroll and text events are attached to the editor itself, so bubbling
		/// notifications from its inner ScrollViewer and text box reach it. Font, context menu and
		/// spelling settings are watched through property descriptors instead.
		/// </summary>
		void SubscribeToEvents() {
			Editor.SizeChanged += new SizeChangedEventHandler(OnResizing);
			ScrollingTimer.Tick += new EventHandler(OnScrollingTimeElapsed);
			ResizingTimer.Tick += new EventHandler(OnResizingTimeElapsed);
			Editor.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanging));
			Editor.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
			AddHandler(Control.FontFamilyProperty, OnFontChanging);
			AddHandler(Control.FontSizeProperty, OnFontChanging);
			AddHandler(Control.FontStretchProperty, OnFontChanging);
			AddHandler(Control.FontWeightProperty, OnFontChanging);
			AddHandler(Control.FontStyleProperty, OnFontChanging);
			AddHandler(Control.ContextMenuProperty, OnContextMenuChanged);
			AddHandler(SpellingSettings.ShowSpellCheckMenuProperty, OnShowSpellCheckMenuChanged);
			AddHandler(SpellingSettings.CultureProperty, OnCultureChanged);
			AddHandler(BarManager.DXContextMenuProperty, OnContextMenuChanged);
		}
		/// <summary>
		/// Registers a value-changed callback for the property as resolved on the editor's runtime
		/// type, so attached properties such as the spelling settings and the bar manager context
		/// menu are tracked the same way as the font properties.
		/// </summary>
		void AddHandler(DependencyProperty property, EventHandler handler) {
			DependencyPropertyDescriptor.FromProperty(property, Editor.GetType()).AddValueChanged(Editor, handler);
		}
		void RemoveHandler(DependencyProperty property, EventHandler handler) {
			DependencyPropertyDescriptor.FromProperty(property, Editor.GetType()).RemoveValueChanged(Editor, handler);
		}
		/// <summary>
		/// Timers are stopped before their Tick handlers are removed so no pending tick fires
		/// afterwards; the -= calls match fresh delegates because delegate equality compares target
		/// and method.
		/// </summary>
		void UnsubscribeFromEvents() {
			if(ScrollingTimer != null) {
				ScrollingTimer.Stop();
				ScrollingTimer.Tick -= new EventHandler(OnScrollingTimeElapsed);
			}
			if(ResizingTimer != null) {
				ResizingTimer.Stop();
				ResizingTimer.Tick -= new EventHandler(OnResizingTimeElapsed);
			}
			Editor.SizeChanged -= new SizeChangedEventHandler(OnResizing);
			Editor.RemoveHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanging));
			Editor.RemoveHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
			RemoveHandler(Control.FontFamilyProperty, OnFontChanging);
			RemoveHandler(Control.FontSizeProperty, OnFontChanging);
			RemoveHandler(Control.FontStretchProperty, OnFontChanging);
			RemoveHandler(Control.FontWeightProperty, OnFontChanging);
			RemoveHandler(Control.FontStyleProperty, OnFontChanging);
			RemoveHandler(Control.ContextMenuProperty, OnContextMenuChanged);
			RemoveHandler(SpellingSettings.ShowSpellCheckMenuProperty, OnShowSpellCheckMenuChanged);
			RemoveHandler(SpellingSettings.CultureProperty, OnCultureChanged);
			RemoveHandler(BarManager.DXContextMenuProperty, OnContextMenuChanged);
		}
		/// <summary>
		/// An editor without a visual parent raises none of the outgoing events.
		/// </summary>
		bool IsInVisualTree() {
			return VisualTreeHelper.GetParent(Editor) != null;
		}
		internal void BeginUpdateMenu() {
			updateCount++;
		}
		internal void EndUpdateMenu() {
			updateCount--;
		}
		#region event handlers
		/// <summary>
		/// Both the standard and the bar manager context menu properties are routed here.
		/// </summary>
		void OnContextMenuChanged(object sender, EventArgs e) {
			if(updateCount == 0)
				RaiseContextMenuChanged();
		}
		void OnTextChanged(object sender, TextChangedEventArgs e) {
			RaiseTextChanged(e);
		}
		void OnCultureChanged(object sender, EventArgs e) {
			RaiseCultureChanged();
		}
		void OnShowSpellCheckMenuChanged(object sender, EventArgs e) {
			RaiseShowSpellCheckMenuChanged();
		}
		/// <summary>
		/// Any of the five font properties triggers this; FirstVisiblePositionChanged is raised
		/// before FontChanged.
		/// </summary>
		void OnFontChanging(object sender, EventArgs e) {
			RaiseFirstVisiblePositionChanged();
			RaiseFontChanged();
		}
		/// <summary>
		/// Runs ResizingInterval ms after the last SizeChanged. It resets the burst counter,
		/// reports the first visible position, then raises EndResize. Only after that does it clear
		/// IsResizing, so scrolls raised inside those handlers are still ignored.
		/// </summary>
		void OnResizingTimeElapsed(Object sender, EventArgs e) {
			ResizingTimer.Stop();
			resizeCounter = 0;
			RaiseFirstVisiblePositionChanged();
			RaiseEndResize();
			IsResizing = false;
		}
		/// <summary>
		/// Each size change restarts the timer, so EndResize fires once per burst. Example:
		/// SizeChanged at 0, 100 and 200 ms raises BeginResize at 0 and EndResize at about 350 ms.
		/// </summary>
		void OnResizing(object sender, SizeChangedEventArgs e) {
			IsResizing = true;
			if(ResizingTimer.IsEnabled)
				ResizingTimer.Stop();
			resizeCounter++;
			if(resizeCounter == 1)
				RaiseBeginResize();
			ResizingTimer.Start();
		}
		/// <summary>
		/// Notifications with no offset change, such as extent or viewport changes, are skipped.
		/// Each real change raises Scrolling immediately and restarts the timer.
		/// </summary>
		void OnScrollChanging(object sender, ScrollChangedEventArgs e) {
			if(IsResizing || (e.HorizontalChange == 0d && e.VerticalChange == 0d))
				return;
			if(ScrollingTimer.IsEnabled)
				ScrollingTimer.Stop();
			RaiseScrolling(e);
			ScrollingTimer.Start();
		}
		/// <summary>
		/// Fires ScrollingInterval ms after the last real scroll; the first visible position is
		/// reported before Scrolled.
		/// </summary>
		void OnScrollingTimeElapsed(Object sender, EventArgs e) {
			ScrollingTimer.Stop();
			RaiseFirstVisiblePositionChanged();
			RaiseScrolled();
		}
		#endregion
		/// <summary>
		/// Timers are nulled after unsubscribing, and UnsubscribeFromEvents checks them for null,
		/// so a second Dispose skips the timer part.
		/// </summary>
		public void Dispose() {
			UnsubscribeFromEvents();
			scrollingTimer = null;
			resizingTimer = null;
		}
	}
}
