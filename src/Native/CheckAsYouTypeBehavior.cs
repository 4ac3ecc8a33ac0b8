/*
 * Adds as-you-type checking to TextBox and RichTextBox editors, with BehaviorHelper keeping at
 * most one behavior per editor. Once the editor is loaded and has a SpellChecker, the behavior
 * merges text and option changes into one background check. It passes the errors to
 * ErrorBoxesCalculator, whose boxes an UnderlineAdorner draws. While the editor's context menu is
 * open, correction commands are inserted at its top, and they are removed when it closes.
 */
namespace DevExpress.Xpf.SpellChecker.Native {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Threading;
	using DevExpress.Mvvm.Native;
	using DevExpress.Mvvm.UI.Interactivity;
	using DevExpress.XtraSpellChecker;
	using DevExpress.XtraSpellChecker.Native;
	using DevExpress.XtraSpellChecker.Rules;
	using DevExpress.XtraSpellChecker.Strategies;
	internal class BehaviorHelper {
		public static readonly BehaviorHelper Instance = new BehaviorHelper();
		/// <summary>
		/// ConditionalWeakTable holds editors weakly, so a stored behavior does not keep a
		/// discarded editor alive.
		/// </summary>
		readonly ConditionalWeakTable<DependencyObject, CheckAsYouTypeBehavior> behaviors = new ConditionalWeakTable<DependencyObject, CheckAsYouTypeBehavior>();
		public CheckAsYouTypeBehavior TryGetBehavior(DependencyObject editor) {
			CheckAsYouTypeBehavior behavior;
			return behaviors.TryGetValue(editor, out behavior) ? behavior : null;
		}
		/// <summary>
		/// Any stored behavior is removed and detached first, so setting true twice replaces the
		/// behavior instead of adding a second one; a new one is created only for a Control.
		/// </summary>
		public void SetAttached(DependencyObject editor, bool attached) {
			TryGetBehavior(editor).Do(behavior => {
				behaviors.Remove(editor);
				behavior.Detach();
			});
			if(attached && editor is Control) {
				var behavior = new CheckAsYouTypeBehavior();
				behaviors.Add(editor, behavior);
				behavior.Attach(editor);
			}
		}
	}
	internal class CheckAsYouTypeBehavior : Behavior<Control> {
		static readonly SpellCheckErrorBase[] NoErrors = new SpellCheckErrorBase[0];
		EditorEventsManager eventsManager;
		ErrorBoxesCalculator calculator;
		UnderlineAdorner adorner;
		SpellCheckErrorBase[] errors = NoErrors;
		ContextMenu ownMenu;
		List<MenuItem> menuItems = new List<MenuItem>();
		/// <summary>
		/// isCheckScheduled is true while a Check call waits on the dispatcher; isWholeTextChanged
		/// records whether any waiting request needs the whole text rechecked.
		/// </summary>
		bool isCheckScheduled;
		bool isWholeTextChanged;
		public SpellChecker SpellChecker { get; private set; }
		public EditControlAdapterBase Adapter { get; private set; }
		public SearchStrategy SearchStrategy { get; private set; }
		public OperationManager OperationManager { get; private set; }
		/// <summary>
		/// Deactivate clears SpellChecker, which makes any already queued Check or box
		/// recalculation return early.
		/// </summary>
		public bool IsActivated { get { return SpellChecker != null; } }
		Control Editor { get { return AssociatedObject; } }

		protected override void OnAttached() {
			base.OnAttached();
			// An unloaded editor is activated from its Loaded handler, which unsubscribes itself
			// so activation happens once.
			if(Editor.IsLoaded)
				Activate();
			else
				Editor.Loaded += OnEditorLoaded;
		}
		protected override void OnDetaching() {
			Editor.Loaded -= OnEditorLoaded;
			if(IsActivated)
				Deactivate();
			base.OnDetaching();
		}
		void OnEditorLoaded(object sender, RoutedEventArgs e) {
			Editor.Loaded -= OnEditorLoaded;
			Activate();
		}
		/// <summary>
		/// SpellChecker is read only here; with no checker, or an editor that is neither TextBox
		/// nor RichTextBox, the behavior stays inactive for good, so the checker must be set before
		/// activation.
		/// </summary>
		void Activate() {
			SpellChecker spellChecker = SpellingSettings.GetSpellChecker(Editor);
			Adapter = spellChecker == null ? null : EditControlAdapterBase.Create(Editor);
			if(Adapter == null)
				return;
			SpellChecker = spellChecker;
			OperationManager = new OperationManager(SpellChecker, Editor, Adapter);
			calculator = new ErrorBoxesCalculator(Adapter);
			adorner = new UnderlineAdorner(Editor);
			AdornerLayer.GetAdornerLayer(Editor).Do(layer => layer.Add(adorner));
			eventsManager = new EditorEventsManager(Editor);
			SubscribeToEvents();
			HookMenu();
			// The first Check runs directly; with no cached edits it recalculates boxes over the
			// whole visible range.
			Check();
		}
		void Deactivate() {
			UnsubscribeFromEvents();
			eventsManager.Dispose();
			calculator.CancelAllBoxesCalculation();
			AdornerLayer.GetAdornerLayer(Editor).Do(layer => layer.Remove(adorner));
			// The context menu is cleared only if it is still the one this behavior installed, so
			// a menu set by others is kept.
			if(ownMenu != null && Editor.ContextMenu == ownMenu)
				SetContextMenu(null);
			SpellChecker = null;
		}
		void SubscribeToEvents() {
			eventsManager.TextChanged += OnTextChanged;
			eventsManager.Scrolling += OnScrolling;
			eventsManager.BeginResize += OnBeginResize;
			eventsManager.Scrolled += OnLayoutChanged;
			eventsManager.EndResize += OnLayoutChanged;
			eventsManager.FontChanged += OnLayoutChanged;
			eventsManager.FirstVisiblePositionChanged += OnLayoutChanged;
			eventsManager.CultureChanged += OnCheckNeeded;
			eventsManager.ShowSpellCheckMenuChanged += OnMenuChanged;
			eventsManager.ContextMenuChanged += OnMenuChanged;
			SpellChecker.GetSpellCheckerOptions(Editor).OptionChanged += OnCheckNeeded;
			SpellChecker.SpellCheckModeChanged += OnCheckNeeded;
			OperationManager.OperationDone += OnCheckNeeded;
			// Underline color and style changes need only a redraw, since OnRender reads both from
			// the editor each time.
			UnderlineProperty(SpellingSettings.UnderlineColorProperty).AddValueChanged(Editor, OnUnderlineChanged);
			UnderlineProperty(SpellingSettings.UnderlineStyleProperty).AddValueChanged(Editor, OnUnderlineChanged);
			Editor.ContextMenuOpening += OnContextMenuOpening;
		}
		void UnsubscribeFromEvents() {
			SpellChecker.GetSpellCheckerOptions(Editor).OptionChanged -= OnCheckNeeded;
			SpellChecker.SpellCheckModeChanged -= OnCheckNeeded;
			OperationManager.OperationDone -= OnCheckNeeded;
			UnderlineProperty(SpellingSettings.UnderlineColorProperty).RemoveValueChanged(Editor, OnUnderlineChanged);
			UnderlineProperty(SpellingSettings.UnderlineStyleProperty).RemoveValueChanged(Editor, OnUnderlineChanged);
			Editor.ContextMenuOpening -= OnContextMenuOpening;
		}
		DependencyPropertyDescriptor UnderlineProperty(DependencyProperty property) {
			return DependencyPropertyDescriptor.FromProperty(property, Editor.GetType());
		}
		#region event handlers
		void OnTextChanged(object sender, EditorTextChangedEventArgs e) {
			ScheduleCheck(false);
		}
		/// <summary>
		/// Existing boxes hold fixed coordinates, so during scrolling or resizing they are hidden
		/// and pending calculations cancelled; Scrolled and EndResize recalculate, and Draw shows
		/// them again.
		/// </summary>
		void OnScrolling(object sender, ScrollChangedEventArgs e) {
			HideUnderlines();
		}
		void OnBeginResize(object sender, EventArgs e) {
			HideUnderlines();
		}
		void HideUnderlines() {
			adorner.Visibility = Visibility.Hidden;
			calculator.CancelAllBoxesCalculation();
		}
		void OnLayoutChanged(object sender, EventArgs e) {
			CalculateBoxes(null);
		}
		/// <summary>
		/// Culture, option, mode and finished-operation changes can affect any word, so they
		/// request a whole-text check, unlike text edits.
		/// </summary>
		void OnCheckNeeded(object sender, EventArgs e) {
			ScheduleCheck(true);
		}
		void OnUnderlineChanged(object sender, EventArgs e) {
			adorner.InvalidateVisual();
		}
		void OnMenuChanged(object sender, EventArgs e) {
			HookMenu();
		}
		#endregion
		/// <summary>
		/// The whole-text flag is ORed in and at most one Check is queued at Background priority,
		/// below input and rendering. Example: three keystrokes and an option change before the
		/// dispatcher idles give one Check with the flag set.
		/// </summary>
		void ScheduleCheck(bool wholeText) {
			isWholeTextChanged |= wholeText;
			if(isCheckScheduled)
				return;
			isCheckScheduled = true;
			Editor.Dispatcher.BeginInvoke(new Action(Check), DispatcherPriority.Background);
		}
		void Check() {
			// Cleared first so requests arriving during this check queue a new one.
			isCheckScheduled = false;
			if(!IsActivated)
				return;
			List<TextChange> changes = eventsManager.CachedChanges;
			// The changed range runs from the smallest edit offset to the largest offset plus
			// added length; e.g. edits at 5 adding 3 and at 12 adding 0 give 5 to 12. A whole-text
			// request or no edits gives null, meaning the whole visible range.
			Interval changed = isWholeTextChanged || changes.Count == 0 ? null : new Interval(Adapter.GetPositionFromOffset(changes.Min(change => change.Offset)),
				Adapter.GetPositionFromOffset(changes.Max(change => change.Offset + change.AddedLength)));
			changes.Clear();
			isWholeTextChanged = false;
			// A new strategy is built per check, using the editor's attached Culture if set, else
			// the checker's culture.
			SearchStrategy = new SearchStrategy(SpellChecker, Editor, Adapter, SpellingSettings.GetCulture(Editor) ?? SpellChecker.Culture);
			if(SpellChecker.SpellCheckMode == SpellCheckMode.AsYouType)
				SearchStrategy.Check();
			// In other modes no search runs; a missing error list falls back to the shared empty
			// array.
			errors = SearchStrategy.ErrorList == null ? NoErrors : SearchStrategy.ErrorList.Cast<SpellCheckErrorBase>().ToArray();
			CalculateBoxes(changed);
		}
		void CalculateBoxes(Interval changed) {
			if(!IsActivated)
				return;
			Interval visible = Adapter.GetVisibleInterval();
			// With no changed range the calculator cache is invalidated and the visible range
			// recalculated; otherwise the changed range is, with the visible range passed
			// alongside and results sent to adorner.Draw.
			if(changed == null)
				calculator.InvalidateCache();
			calculator.CalculateErrorBoxes(errors, changed ?? visible, visible, adorner.Draw);
		}
		/// <summary>
		/// A menu of its own is installed only when the editor has none and the setting is on;
		/// turning the setting off removes only the menu this behavior created.
		/// </summary>
		void HookMenu() {
			if(ownMenu != null && Editor.ContextMenu == ownMenu && !SpellingSettings.GetShowSpellCheckMenu(Editor))
				SetContextMenu(null);
			if(Editor.ContextMenu == null && SpellingSettings.GetShowSpellCheckMenu(Editor))
				SetContextMenu(ownMenu = new ContextMenu());
		}
		void SetContextMenu(ContextMenu menu) {
			eventsManager.BeginUpdateMenu();
			Editor.ContextMenu = menu;
			eventsManager.EndUpdateMenu();
		}
		void OnContextMenuOpening(object sender, ContextMenuEventArgs e) {
			ContextMenu menu = Editor.ContextMenu;
			if(menu == null || !SpellingSettings.GetShowSpellCheckMenu(Editor))
				return;
			// Items are inserted at the top in command order, and the list is kept so OnMenuClosed
			// removes exactly these.
			menuItems = Editor.GetErrorOperationCommands(Mouse.GetPosition(Editor)).Select(CreateMenuItem).ToList();
			for(int i = 0; i < menuItems.Count; i++)
				menu.Items.Insert(i, menuItems[i]);
			// A menu with no items at all is kept from opening by marking the event handled.
			if(menu.Items.Count == 0)
				e.Handled = true;
			else
				menu.Closed += OnMenuClosed;
		}
		MenuItem CreateMenuItem(SpellCheckerCommand command) {
			var item = new MenuItem { Header = command.Caption };
			item.Click += (s, e) => command.DoCommand();
			return item;
		}
		void OnMenuClosed(object sender, RoutedEventArgs e) {
			var menu = (ContextMenu)sender;
			menu.Closed -= OnMenuClosed;
			foreach(MenuItem item in menuItems)
				menu.Items.Remove(item);
		}
	}
	/// <summary>
	/// Ignores hit testing so clicks reach the editor, and clips its drawing to the editor's
	/// bounds.
	/// </summary>
	internal class UnderlineAdorner : Adorner {
		const double WaveStep = 2;
		List<ErrorInfo> errors = new List<ErrorInfo>();
		public UnderlineAdorner(UIElement editor) : base(editor) {
			IsHitTestVisible = false;
			ClipToBounds = true;
		}
		public void Draw(List<ErrorInfo> errors) {
			// Stores a copy so later changes to the caller's list do not alter the drawing;
			// becoming visible undoes HideUnderlines.
			this.errors = errors.ToList();
			Visibility = Visibility.Visible;
			InvalidateVisual();
		}
		/// <summary>
		/// Color and style are read from the editor at each render; each error's boxes, chained by
		/// Next, are drawn as separate segments.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			var pen = new Pen(new SolidColorBrush(SpellingSettings.GetUnderlineColor(AdornedElement)), 1);
			bool isWavy = SpellingSettings.GetUnderlineStyle(AdornedElement) == UnderlineStyle.WavyLine;
			foreach(ErrorInfo error in errors)
				for(ErrorBox box = error.Box; box != null; box = box.Next)
					DrawUnderline(drawingContext, pen, box.LeadingEdge, box.TrailingEdge, isWavy);
		}
		static void DrawUnderline(DrawingContext drawingContext, Pen pen, Point start, Point end, bool isWavy) {
			if(!isWavy) {
				drawingContext.DrawLine(pen, start, end);
				return;
			}
			// A zigzag stepping WaveStep along X, alternating between the baseline and WaveStep
			// above it. Example: start (10,20), end (17,20) gives (12,18), (14,20), (16,18); 18
			// passes the end, so the wave can stop up to one step short.
			var geometry = new StreamGeometry();
			using(StreamGeometryContext context = geometry.Open()) {
				context.BeginFigure(start, false, false);
				for(int i = 1; start.X + i * WaveStep <= end.X; i++)
					context.LineTo(new Point(start.X + i * WaveStep, start.Y - (i % 2) * WaveStep), true, false);
			}
			drawingContext.DrawGeometry(null, pen, geometry);
		}
	}
}
