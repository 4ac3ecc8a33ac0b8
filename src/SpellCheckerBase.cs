/*
 * Base behavior that owns one SpellChecker per instance and exposes its spelling options as
 * dependency properties. Each property callback calls a virtual handler, which by default writes
 * the value onto the associated element as a SpellingSettings attached value. On attach, every
 * option is pushed to the element and the element's option object is watched, so changes made
 * there flow back into the properties. Detaching removes that subscription.
 */
namespace DevExpress.Xpf.SpellChecker
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq.Expressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;

	using DevExpress.Mvvm.Native;
	using DevExpress.Mvvm.UI;
	using DevExpress.Mvvm.UI.Native;
	using DevExpress.Mvvm.UI.Interactivity;
	using DevExpress.Utils;
	using DevExpress.XtraSpellChecker;
	using DevExpress.XtraSpellChecker.Parser;
	using DevExpress.XtraSpellChecker.Native;

	public abstract class SpellCheckerBase<T> : Behavior<T> where T : DependencyObject {
		/// <summary>
		/// Yields only True or False, never DefaultBoolean.Default, so every option pushed from
		/// here is explicit.
		/// </summary>
		protected static DefaultBoolean ToDefaultBoolean(bool val) {
			return val ? DefaultBoolean.True : DefaultBoolean.False;
		}

		#region Ignore Options
		public static readonly DependencyProperty SpellingFormTypeProperty;
		public static readonly DependencyProperty CheckAsYouTypeProperty;
		public static readonly DependencyProperty CultureProperty;

		public static readonly DependencyProperty IgnoreEmailsProperty;
		public static readonly DependencyProperty IgnoreUriProperty;
		public static readonly DependencyProperty IgnoreRepeatedWordsProperty;
		public static readonly DependencyProperty IgnoreMixedCaseWordsProperty;
		public static readonly DependencyProperty IgnoreUpperCaseWordsProperty;
		public static readonly DependencyProperty IgnoreWordsWithNumbersProperty;

		/// <summary>
		/// Defaults are the Outlook form, a null culture and check-as-you-type off. Repeated words
		/// are not ignored, and the other four ignore options are true. WPF runs a callback only
		/// when the value actually changes.
		/// </summary>
		static SpellCheckerBase() {
			DependencyPropertyRegistrator<SpellCheckerBase<T>>.New()
				.Register(x => x.SpellingFormType, out SpellingFormTypeProperty, SpellingFormType.Outlook, (x) => { x.OnSpellingFormTypeChanged(); })
				.Register(x => x.Culture, out CultureProperty, default(CultureInfo), (x, value) => { x.OnCultureChanged(); })
				.Register(x => x.CheckAsYouType, out CheckAsYouTypeProperty, false, (x) => { x.OnCheckAsYouTypeChanged(); })
				.Register(x => x.IgnoreEmails, out IgnoreEmailsProperty, true, (x) => { x.OnIgnoreEmailsChanged(); })
				.Register(x => x.IgnoreUri, out IgnoreUriProperty, true, (x) => { x.OnIgnoreUriChanged(); })
				.Register(x => x.IgnoreRepeatedWords, out IgnoreRepeatedWordsProperty, false, (x) => { x.OnIgnoreRepeatedWordsChanged(); })
				.Register(x => x.IgnoreMixedCaseWords, out IgnoreMixedCaseWordsProperty, true, (x) => { x.OnIgnoreMixedCaseWordsChanged(); })
				.Register(x => x.IgnoreUpperCaseWords, out IgnoreUpperCaseWordsProperty, true, (x) => { x.OnIgnoreUpperCaseWordsChanged(); })
				.Register(x => x.IgnoreWordsWithNumbers, out IgnoreWordsWithNumbersProperty, true, (x) => { x.OnIgnoreWordsWithNumbersChanged(); })
			;
		}
		#endregion
		private readonly SpellCheckerDictionaryCollection dictionaries;
		public SpellCheckerBase() {
			SpellChecker = new SpellChecker();
			// Design mode is read once here and decides, for the collection's whole life, whether
			// edits reach SpellChecker.Dictionaries.
			dictionaries = new SpellCheckerDictionaryCollection(SpellChecker.Dictionaries, DesignerProperties.GetIsInDesignMode(this));
		}
		public SpellingFormType SpellingFormType {
			get { return (SpellingFormType)GetValue(SpellingFormTypeProperty); }
			set { SetValue(SpellingFormTypeProperty, value); }
		}
		public bool CheckAsYouType {
			get { return (bool)GetValue(CheckAsYouTypeProperty); }
			set { SetValue(CheckAsYouTypeProperty, value); }
		}
		public CultureInfo Culture {
			get { return (CultureInfo)GetValue(CultureProperty); }
			set { SetValue(CultureProperty, value); }
		}
		public bool IgnoreEmails {
			get { return (bool)GetValue(IgnoreEmailsProperty); }
			set { SetValue(IgnoreEmailsProperty, value); }
		}
		public bool IgnoreUri {
			get { return (bool)GetValue(IgnoreUriProperty); }
			set { SetValue(IgnoreUriProperty, value); }
		}
		public bool IgnoreRepeatedWords {
			get { return (bool)GetValue(IgnoreRepeatedWordsProperty); }
			set { SetValue(IgnoreRepeatedWordsProperty, value); }
		}
		public bool IgnoreMixedCaseWords {
			get { return (bool)GetValue(IgnoreMixedCaseWordsProperty); }
			set { SetValue(IgnoreMixedCaseWordsProperty, value); }
		}
		public bool IgnoreUpperCaseWords {
			get { return (bool)GetValue(IgnoreUpperCaseWordsProperty); }
			set { SetValue(IgnoreUpperCaseWordsProperty, value); }
		}
		public bool IgnoreWordsWithNumbers {
			get { return (bool)GetValue(IgnoreWordsWithNumbersProperty); }
			set { SetValue(IgnoreWordsWithNumbersProperty, value); }
		}
		public SpellCheckerDictionaryCollection Dictionaries {
			get { return dictionaries; }
		}
		/// <summary>
		/// Created once in the constructor; the private setter keeps subclasses from swapping it.
		/// </summary>
		protected SpellChecker SpellChecker { get; private set; }
		/// <summary>
		/// Callbacks that fired before attachment wrote nothing, so every value is replayed here
		/// after base.OnAttached has set AssociatedObject. SpellingFormType is not replayed,
		/// because its handler writes to SpellChecker, which already exists.
		/// </summary>
		protected override void OnAttached() {
			base.OnAttached();
			OnIgnoreUpperCaseWordsChanged();
			OnIgnoreMixedCaseWordsChanged();
			OnIgnoreWordsWithNumbersChanged();
			OnIgnoreRepeatedWordsChanged();
			OnIgnoreEmailsChanged();
			OnIgnoreUriChanged();
			OnCultureChanged();
			OnCheckAsYouTypeChanged();
			GetOptionsSpelling().OptionChanged += OnOptionsChanged;
		}
		/// <summary>
		/// Virtual so a subclass can supply other options; attach and detach both use it to reach
		/// the same object.
		/// </summary>
		protected virtual OptionsSpelling GetOptionsSpelling() {
			return SpellChecker.GetSpellCheckerOptions(AssociatedObject);
		}
		protected override void OnDetaching() {
			// Runs before base.OnDetaching clears AssociatedObject, so the lookup still targets
			// the element it subscribed on.
			GetOptionsSpelling().OptionChanged -= OnOptionsChanged;
			base.OnDetaching();
		}
		/// <summary>
		/// Copies six ignore flags back into the properties. A changed flag runs its handler, which
		/// writes the same value to the element; that value no longer differs, so the round trip
		/// ends after one pass. Culture, CheckAsYouType and SpellingFormType are not copied back.
		/// </summary>
		protected void OnOptionsChanged(object sender, System.EventArgs e) {
			var options = GetOptionsSpelling();
			this.IgnoreEmails = options.IsIgnoreEmails();
			this.IgnoreMixedCaseWords = options.IsIgnoreMixedCaseWords();
			this.IgnoreRepeatedWords = options.IsIgnoreRepeatedWords();
			this.IgnoreUpperCaseWords = options.IsIgnoreUpperCaseWords();
			this.IgnoreUri = options.IsIgnoreUri();
			this.IgnoreWordsWithNumbers = options.IsIgnoreWordsWithNumbers();
		}

		/// <summary>
		/// Do acts only on a non-null AssociatedObject, so before attachment a value waits in the
		/// property until OnAttached replays it.
		/// </summary>
		protected virtual void OnIgnoreUpperCaseWordsChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetIgnoreUpperCaseWords(x, ToDefaultBoolean(IgnoreUpperCaseWords)));
		}
		protected virtual void OnIgnoreMixedCaseWordsChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetIgnoreMixedCaseWords(x, ToDefaultBoolean(IgnoreMixedCaseWords)));
		}
		protected virtual void OnIgnoreWordsWithNumbersChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetIgnoreWordsWithNumbers(x, ToDefaultBoolean(IgnoreWordsWithNumbers)));
		}
		protected virtual void OnIgnoreRepeatedWordsChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetIgnoreRepeatedWords(x, ToDefaultBoolean(IgnoreRepeatedWords)));
		}
		protected virtual void OnIgnoreEmailsChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetIgnoreEmails(x, ToDefaultBoolean(IgnoreEmails)));
		}
		protected virtual void OnIgnoreUriChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetIgnoreUri(x, ToDefaultBoolean(IgnoreUri)));
		}
		protected virtual void OnCultureChanged() {
			AssociatedObject.Do(x => SpellingSettings.SetCulture(x, Culture));
		}
		protected virtual void OnCheckAsYouTypeChanged() {
			// Writes straight to SpellChecker, so this works even before attachment: true selects
			// AsYouType, false selects OnDemand.
			SpellChecker.SpellCheckMode = CheckAsYouType ? SpellCheckMode.AsYouType : SpellCheckMode.OnDemand;
		}
		protected virtual void OnSpellingFormTypeChanged() {
			SpellChecker.SpellingFormType = SpellingFormType;
		}
	}
}
