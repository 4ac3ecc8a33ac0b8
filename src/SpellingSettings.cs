/*
 * Attached properties configure spell checking per editor. Each of the six Ignore options is
 * registered with a setter kept in a shared table. Changing one on an editor with a SpellChecker
 * pushes the value into that checker's options for the editor, and assigning a SpellChecker
 * replays all six. CheckAsYouType attaches or detaches the as-you-type behavior, which reads the
 * other settings from the same editor.
 */
namespace DevExpress.Xpf.SpellChecker {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Media;
	using DevExpress.Utils;
	using DevExpress.XtraSpellChecker;
	using DevExpress.Xpf.SpellChecker.Native;
	public enum UnderlineStyle { WavyLine, Line }
	public static class SpellingSettings {
		/// <summary>
		/// Static initializers run in textual order, so this table must stay above the
		/// RegisterOption calls that add to it, or they would find it null.
		/// </summary>
		static readonly Dictionary<DependencyProperty, Action<OptionsSpelling, DefaultBoolean>> options = new Dictionary<DependencyProperty, Action<OptionsSpelling, DefaultBoolean>>();
		public static readonly DependencyProperty IgnoreUpperCaseWordsProperty = RegisterOption("IgnoreUpperCaseWords", (o, value) => o.IgnoreUpperCaseWords = value);
		public static readonly DependencyProperty IgnoreMixedCaseWordsProperty = RegisterOption("IgnoreMixedCaseWords", (o, value) => o.IgnoreMixedCaseWords = value);
		public static readonly DependencyProperty IgnoreWordsWithNumbersProperty = RegisterOption("IgnoreWordsWithNumbers", (o, value) => o.IgnoreWordsWithNumbers = value);
		public static readonly DependencyProperty IgnoreRepeatedWordsProperty = RegisterOption("IgnoreRepeatedWords", (o, value) => o.IgnoreRepeatedWords = value);
		public static readonly DependencyProperty IgnoreEmailsProperty = RegisterOption("IgnoreEmails", (o, value) => o.IgnoreEmails = value);
		public static readonly DependencyProperty IgnoreUriProperty = RegisterOption("IgnoreUri", (o, value) => o.IgnoreUri = value);
		/// <summary>
		/// A null Culture makes the as-you-type check fall back to the checker's own culture.
		/// </summary>
		public static readonly DependencyProperty CultureProperty = Register("Culture", typeof(CultureInfo), null, null);
		/// <summary>
		/// The as-you-type behavior reads this only when it activates, so it should be set before
		/// then.
		/// </summary>
		public static readonly DependencyProperty SpellCheckerProperty = Register("SpellChecker", typeof(SpellChecker), null, OnSpellCheckerChanged);
		public static readonly DependencyProperty ShowSpellCheckMenuProperty = Register("ShowSpellCheckMenu", typeof(bool), false, null);
		public static readonly DependencyProperty UnderlineColorProperty = Register("UnderlineColor", typeof(Color), Colors.Red, null);
		public static readonly DependencyProperty UnderlineStyleProperty = Register("UnderlineStyle", typeof(UnderlineStyle), UnderlineStyle.WavyLine, null);
		/// <summary>
		/// Each change replaces the editor's behavior: true attaches a new one, false only detaches
		/// the old one.
		/// </summary>
		public static readonly DependencyProperty CheckAsYouTypeProperty = Register("CheckAsYouType", typeof(bool), false,
			(d, e) => BehaviorHelper.Instance.SetAttached(d, (bool)e.NewValue));

		/// <summary>
		/// Each property is attached with SpellingSettings as owner; a null callback means changes
		/// are only stored.
		/// </summary>
		static DependencyProperty Register(string name, Type type, object defaultValue, PropertyChangedCallback changed) {
			return DependencyProperty.RegisterAttached(name, type, typeof(SpellingSettings), new PropertyMetadata(defaultValue, changed));
		}
		static DependencyProperty RegisterOption(string name, Action<OptionsSpelling, DefaultBoolean> setOption) {
			// With no SpellChecker on the editor the value is only stored; it reaches a checker
			// when one is assigned.
			DependencyProperty property = Register(name, typeof(DefaultBoolean), DefaultBoolean.Default, (d, e) => {
				SpellChecker spellChecker = GetSpellChecker(d);
				if(spellChecker != null)
					setOption(spellChecker.GetSpellCheckerOptions(d), (DefaultBoolean)e.NewValue);
			});
			// Kept so OnSpellCheckerChanged can replay this option.
			options.Add(property, setOption);
			return property;
		}
		static void OnSpellCheckerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			SpellChecker spellChecker = (SpellChecker)e.NewValue;
			// Clearing the SpellChecker leaves the previous checker's options as they were.
			if(spellChecker == null)
				return;
			OptionsSpelling spellCheckerOptions = spellChecker.GetSpellCheckerOptions(d);
			spellCheckerOptions.BeginUpdate();
			// All six values are written, including unset ones still at Default, between
			// BeginUpdate and EndUpdate.
			foreach(KeyValuePair<DependencyProperty, Action<OptionsSpelling, DefaultBoolean>> option in options)
				option.Value(spellCheckerOptions, (DefaultBoolean)d.GetValue(option.Key));
			spellCheckerOptions.EndUpdate();
		}

		/// <summary>
		/// The Get and Set pairs follow the naming XAML uses to find attached properties.
		/// </summary>
		public static DefaultBoolean GetIgnoreUpperCaseWords(DependencyObject d) { return (DefaultBoolean)d.GetValue(IgnoreUpperCaseWordsProperty); }
		public static void SetIgnoreUpperCaseWords(DependencyObject d, DefaultBoolean value) { d.SetValue(IgnoreUpperCaseWordsProperty, value); }
		public static DefaultBoolean GetIgnoreMixedCaseWords(DependencyObject d) { return (DefaultBoolean)d.GetValue(IgnoreMixedCaseWordsProperty); }
		public static void SetIgnoreMixedCaseWords(DependencyObject d, DefaultBoolean value) { d.SetValue(IgnoreMixedCaseWordsProperty, value); }
		public static DefaultBoolean GetIgnoreWordsWithNumbers(DependencyObject d) { return (DefaultBoolean)d.GetValue(IgnoreWordsWithNumbersProperty); }
		public static void SetIgnoreWordsWithNumbers(DependencyObject d, DefaultBoolean value) { d.SetValue(IgnoreWordsWithNumbersProperty, value); }
		public static DefaultBoolean GetIgnoreRepeatedWords(DependencyObject d) { return (DefaultBoolean)d.GetValue(IgnoreRepeatedWordsProperty); }
		public static void SetIgnoreRepeatedWords(DependencyObject d, DefaultBoolean value) { d.SetValue(IgnoreRepeatedWordsProperty, value); }
		public static DefaultBoolean GetIgnoreEmails(DependencyObject d) { return (DefaultBoolean)d.GetValue(IgnoreEmailsProperty); }
		public static void SetIgnoreEmails(DependencyObject d, DefaultBoolean value) { d.SetValue(IgnoreEmailsProperty, value); }
		public static DefaultBoolean GetIgnoreUri(DependencyObject d) { return (DefaultBoolean)d.GetValue(IgnoreUriProperty); }
		public static void SetIgnoreUri(DependencyObject d, DefaultBoolean value) { d.SetValue(IgnoreUriProperty, value); }
		public static CultureInfo GetCulture(DependencyObject d) { return (CultureInfo)d.GetValue(CultureProperty); }
		public static void SetCulture(DependencyObject d, CultureInfo value) { d.SetValue(CultureProperty, value); }
		public static SpellChecker GetSpellChecker(DependencyObject d) { return (SpellChecker)d.GetValue(SpellCheckerProperty); }
		public static void SetSpellChecker(DependencyObject d, SpellChecker value) { d.SetValue(SpellCheckerProperty, value); }
		public static bool GetShowSpellCheckMenu(DependencyObject d) { return (bool)d.GetValue(ShowSpellCheckMenuProperty); }
		public static void SetShowSpellCheckMenu(DependencyObject d, bool value) { d.SetValue(ShowSpellCheckMenuProperty, value); }
		public static Color GetUnderlineColor(DependencyObject d) { return (Color)d.GetValue(UnderlineColorProperty); }
		public static void SetUnderlineColor(DependencyObject d, Color value) { d.SetValue(UnderlineColorProperty, value); }
		public static UnderlineStyle GetUnderlineStyle(DependencyObject d) { return (UnderlineStyle)d.GetValue(UnderlineStyleProperty); }
		public static void SetUnderlineStyle(DependencyObject d, UnderlineStyle value) { d.SetValue(UnderlineStyleProperty, value); }
		public static bool GetCheckAsYouType(DependencyObject d) { return (bool)d.GetValue(CheckAsYouTypeProperty); }
		public static void SetCheckAsYouType(DependencyObject d, bool value) { d.SetValue(CheckAsYouTypeProperty, value); }
	}
}
