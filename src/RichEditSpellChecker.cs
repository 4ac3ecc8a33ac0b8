/*
 * Attaches spell checking to WPF elements as behaviors. RichEditSpellChecker gives the control the
 * behavior itself through a SpellChecker property found by name, and serves every ISpellChecker
 * member by forwarding to its inner SpellChecker. DXSpellCheckerBase adds underline and menu
 * properties that it copies onto the element on attach and on change. It also switches
 * check-as-you-type on and off through queued dispatcher calls. DXSpellChecker adds manual checks
 * of one control or a whole container.
 */
namespace DevExpress.Xpf.SpellChecker
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Threading;
	using DevExpress.Mvvm.Native;
	using DevExpress.Mvvm.UI.Native;
	using DevExpress.Mvvm.UI.Interactivity;
	using DevExpress.XtraSpellChecker;
	using DevExpress.XtraSpellChecker.Parser;

	/// <summary>
	/// The control receives this behavior, not the inner checker, so it reaches the checker through
	/// the forwarding members below.
	/// </summary>
	[TargetType(typeof(StubClass))]
	public class RichEditSpellChecker : SpellCheckerBase<Control>, ISpellChecker {
		/// <summary>
		/// Inside this class, ISpellChecker.X resolves to this property rather than to the
		/// interface, so each explicit member calls the inner checker's own implementation.
		/// </summary>
		ISpellChecker ISpellChecker { get { return SpellChecker; } }

		protected override void OnAttached() {
			base.OnAttached();
			SetSpellChecker(this);
		}
		protected override void OnDetaching() {
			// Clears the control's reference before base.OnDetaching, while AssociatedObject is
			// still set.
			SetSpellChecker(null);
			base.OnDetaching();
		}
		void SetSpellChecker(ISpellChecker spellChecker) {
			// TypeDescriptor finds the property by name, so any control exposing SpellChecker
			// works. Controls without one are left alone, and the setter is skipped when the value
			// is already in place.
			var property = TypeDescriptor.GetProperties(AssociatedObject)["SpellChecker"];
			if (property != null && property.GetValue(AssociatedObject) != spellChecker)
				property.SetValue(AssociatedObject, spellChecker);
		}
		public void Check() {
			SpellChecker.Check(AssociatedObject);
		}

		/// <summary>
		/// While detached, the value goes straight into the checker's settings. Once attached, the
		/// base stores it on the element instead; OnAttached replays it that way, since
		/// AssociatedObject is set by then.
		/// </summary>
		protected override void OnCultureChanged() {
			if(AssociatedObject == null)
				SpellChecker.Culture = Culture;
			else
				base.OnCultureChanged();
		}
		/// <summary>
		/// The five ignore handlers below use the same split, writing to
		/// SpellChecker.OptionsSpelling while detached.
		/// </summary>
		protected override void OnIgnoreUpperCaseWordsChanged() {
			if(AssociatedObject == null)
				SpellChecker.OptionsSpelling.IgnoreUpperCaseWords = ToDefaultBoolean(IgnoreUpperCaseWords);
			else
				base.OnIgnoreUpperCaseWordsChanged();
		}
		protected override void OnIgnoreMixedCaseWordsChanged() {
			if(AssociatedObject == null)
				SpellChecker.OptionsSpelling.IgnoreMixedCaseWords = ToDefaultBoolean(IgnoreMixedCaseWords);
			else
				base.OnIgnoreMixedCaseWordsChanged();
		}
		protected override void OnIgnoreWordsWithNumbersChanged() {
			if(AssociatedObject == null)
				SpellChecker.OptionsSpelling.IgnoreWordsWithNumbers = ToDefaultBoolean(IgnoreWordsWithNumbers);
			else
				base.OnIgnoreWordsWithNumbersChanged();
		}
		protected override void OnIgnoreRepeatedWordsChanged() {
			if(AssociatedObject == null)
				SpellChecker.OptionsSpelling.IgnoreRepeatedWords = ToDefaultBoolean(IgnoreRepeatedWords);
			else
				base.OnIgnoreRepeatedWordsChanged();
		}
		protected override void OnIgnoreEmailsChanged() {
			if(AssociatedObject == null)
				SpellChecker.OptionsSpelling.IgnoreEmails = ToDefaultBoolean(IgnoreEmails);
			else
				base.OnIgnoreEmailsChanged();
		}
		protected override void OnIgnoreUriChanged() {
			if(AssociatedObject == null)
				SpellChecker.OptionsSpelling.IgnoreUri = ToDefaultBoolean(IgnoreUri);
			else
				base.OnIgnoreUriChanged();
		}
		/// <summary>
		/// Events subscribed here are raised by the inner checker, and settings changed here change
		/// its state.
		/// </summary>
		bool ISpellChecker.IsChecking { get { return SpellChecker.IsChecking; } }
		SpellCheckMode ISpellChecker.SpellCheckMode { get { return SpellChecker.SpellCheckMode; } set { SpellChecker.SpellCheckMode = value; } }
		CultureInfo ISpellChecker.Culture { get { return SpellChecker.Culture; } set { SpellChecker.Culture = value; } }
		event EventHandler ISpellChecker.CultureChanged { add { SpellChecker.CultureChanged += value; } remove { SpellChecker.CultureChanged -= value; } }
		event EventHandler ISpellChecker.SpellCheckModeChanged { add { SpellChecker.SpellCheckModeChanged += value; } remove { SpellChecker.SpellCheckModeChanged -= value; } }
		event AfterCheckWordEventHandler ISpellChecker.AfterCheckWord { add { SpellChecker.AfterCheckWord += value; } remove { SpellChecker.AfterCheckWord -= value; } }
		event WordAddedEventHandler ISpellChecker.WordAdded { add { SpellChecker.WordAdded += value; } remove { SpellChecker.WordAdded -= value; } }
		event EventHandler ISpellChecker.CustomDictionaryChanged { add { ISpellChecker.CustomDictionaryChanged += value; } remove { ISpellChecker.CustomDictionaryChanged -= value; } }
		void ISpellChecker.Check(object control) { ISpellChecker.Check(control); }
		ISpellingErrorInfo ISpellChecker.Check(object control, ISpellCheckTextController controller, Position from, Position to) { return ISpellChecker.Check(control, controller, from, to); }
		ICheckSpellingResult ISpellChecker.CheckText(object control, string text, int index, CultureInfo culture) { return ISpellChecker.CheckText(control, text, index, culture); }
		void ISpellChecker.RegisterIgnoreList(object control, IIgnoreList ignoreList) { ISpellChecker.RegisterIgnoreList(control, ignoreList); }
		void ISpellChecker.UnregisterIgnoreList(object control) { ISpellChecker.UnregisterIgnoreList(control); }
		bool ISpellChecker.CanAddToDictionary() { return ISpellChecker.CanAddToDictionary(); }
		bool ISpellChecker.CanAddToDictionary(CultureInfo culture) { return ISpellChecker.CanAddToDictionary(culture); }
		void ISpellChecker.AddToDictionary(string word) { ISpellChecker.AddToDictionary(word); }
		void ISpellChecker.AddToDictionary(string word, CultureInfo culture) { ISpellChecker.AddToDictionary(word, culture); }
		void ISpellChecker.Ignore(object control, string word, Position start, Position end) { ISpellChecker.Ignore(control, word, start, end); }
		void ISpellChecker.IgnoreAll(object control, string word) { ISpellChecker.IgnoreAll(control, word); }
		IOptionsSpellings ISpellChecker.GetOptions(object control) { return ISpellChecker.GetOptions(control); }
		string[] ISpellChecker.GetSuggestions(string word, CultureInfo culture) { return ISpellChecker.GetSuggestions(word, culture); }
	}

	/// <summary>
	/// Defaults are no menu and a red wavy underline; each value is copied onto the element through
	/// SpellingSettings.
	/// </summary>
	public abstract class DXSpellCheckerBase<T> : SpellCheckerBase<T> where T : FrameworkElement {
		#region Underline Style
		public static readonly DependencyProperty UnderlineColorProperty;
		public static readonly DependencyProperty UnderlineStyleProperty;
		public static readonly DependencyProperty ShowSpellCheckMenuProperty;
		static DXSpellCheckerBase() {
			DependencyPropertyRegistrator<DXSpellCheckerBase<T>>.New()
				.Register(x => x.ShowSpellCheckMenu, out ShowSpellCheckMenuProperty, false, (x) => { x.OnShowSpellCheckMenuChanged(); })
				.Register(x => x.UnderlineColor, out UnderlineColorProperty, Colors.Red, (x) => { x.OnUnderlineColorChanged(); })
				.Register(x => x.UnderlineStyle, out UnderlineStyleProperty, UnderlineStyle.WavyLine, (x) => { x.OnUnderlineStyleChanged(); })
			;
		}
		public DXSpellCheckerBase()
		{
		}
		public Color UnderlineColor {
			get { return (Color)GetValue(UnderlineColorProperty); }
			set { SetValue(UnderlineColorProperty, value); }
		}
		public UnderlineStyle UnderlineStyle {
			get { return (UnderlineStyle)GetValue(UnderlineStyleProperty); }
			set { SetValue(UnderlineStyleProperty, value); }
		}
		public bool ShowSpellCheckMenu
		{
			get { return (bool)GetValue(ShowSpellCheckMenuProperty); }
			set { SetValue(ShowSpellCheckMenuProperty, value); }
		}
		#endregion
		/// <summary>
		/// Base attach replays the spelling options first. The checker is then registered on the
		/// element, and the three visual settings are pushed, since their callbacks had no element
		/// to write to before.
		/// </summary>
		protected override void OnAttached() {
			base.OnAttached();
			SpellingSettings.SetSpellChecker(AssociatedObject, SpellChecker);
			OnShowSpellCheckMenuChanged();
			OnUnderlineColorChanged();
			OnUnderlineStyleChanged();
			// Queued on the dispatcher rather than called inline, so check-as-you-type is switched
			// on only after OnAttached returns.
			Dispatcher.BeginInvoke(new Action(AssociatedObject_Loaded));
		}
		protected override void OnDetaching() {
			// The matching switch-off is queued the same way, so it runs after this method and
			// base.OnDetaching have completed.
			Dispatcher.BeginInvoke(new Action(AssociatedObject_Unloaded));
			SpellingSettings.SetSpellChecker(AssociatedObject, null);
			base.OnDetaching();
		}
		/// <summary>
		/// Virtual so derived behaviors can redirect them; with no element attached they write
		/// nothing.
		/// </summary>
		protected virtual void OnShowSpellCheckMenuChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetShowSpellCheckMenu(x, ShowSpellCheckMenu));
		}
		protected virtual void OnUnderlineColorChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetUnderlineColor(x, UnderlineColor));
		}
		protected virtual void OnUnderlineStyleChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetUnderlineStyle(x, UnderlineStyle));
		}
		void AssociatedObject_Loaded() {
			SpellingSettings.SetCheckAsYouType(AssociatedObject, true);
		}
		void AssociatedObject_Unloaded() {
			SpellingSettings.SetCheckAsYouType(AssociatedObject, false);
		}
	}

	[TargetType(typeof(DevExpress.Xpf.Editors.TextEdit))]
	[TargetType(typeof(TextBox))]
	[TargetType(typeof(RichTextBox))]
	[TargetType(typeof(DevExpress.Xpf.Editors.MemoEdit))]
	public class DXSpellChecker : DXSpellCheckerBase<FrameworkElement>
	{
		public void Check() {
			// The element is cast with as, so a FrameworkElement that is not a Control is passed
			// as null.
			SpellChecker.Check(AssociatedObject as Control);
		}

		public void CheckContainer() {
			// Unlike Check, no cast is applied; the element goes to CheckContainer as it is.
			SpellChecker.CheckContainer(AssociatedObject);
		}
	}
}
