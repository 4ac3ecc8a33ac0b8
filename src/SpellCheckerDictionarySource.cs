/*
 * Wraps spell-checker dictionaries as WPF Freezable dependency objects that open streams from URIs
 * and load them into a dictionary object that each source creates. Each source pairs a
 * CreateDictionary factory with a LoadCore method. LoadCore opens the extra streams (alphabet,
 * grammar) through GetStream, hands them with the dictionary stream to the dictionary's load
 * method, and closes what it opened. CaseSensitive and Encoding changes are pushed into the
 * dictionary only once it exists. Subclasses keep their parent's loading and change only the
 * dictionary type, while ResourceNotFoundException builds the message for a URI that yields no
 * stream.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Windows;

using DevExpress.Xpf.SpellChecker.Native;
using DevExpress.Utils;
using DevExpress.Mvvm.Native;
using DevExpress.XtraSpellChecker;

namespace DevExpress.Xpf.SpellChecker {
	public class SpellCheckerDictionarySource : DictionarySource<SpellCheckerDictionary> {
		public static readonly DependencyProperty AlphabetUriProperty = DependencyProperty.Register("AlphabetUri", typeof(Uri), typeof(SpellCheckerDictionarySource),
			new PropertyMetadata(new PropertyChangedCallback(ValidateUri)));
		public static readonly DependencyProperty CaseSensitiveProperty = DependencyProperty.Register("CaseSensitive", typeof(bool), typeof(SpellCheckerDictionarySource),
			new PropertyMetadata(false, new PropertyChangedCallback(OnCaseSensitiveChanged)));
		public static readonly DependencyProperty EncodingProperty = DependencyProperty.Register("Encoding", typeof(Encoding), typeof(SpellCheckerDictionarySource),
			new PropertyMetadata(new PropertyChangedCallback(OnEncodingChanged)));
		public SpellCheckerDictionarySource() {}
		[Category("Dictionary")]
		[Localizability(LocalizationCategory.NeverLocalize), TypeConverter(typeof(UriTypeConverter))]
		public Uri AlphabetUri {
			get { return (Uri)GetValue(AlphabetUriProperty); }
			set { SetValue(AlphabetUriProperty, value); }
		}
		/// <summary>
		/// Pushes the new value into the dictionary only if one has already been created; before
		/// that, the value just sits in the dependency property.
		/// </summary>
		static void OnCaseSensitiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			SpellCheckerDictionarySource source = (SpellCheckerDictionarySource)d;
			if (source.Dictionary != null)
				source.Dictionary.CaseSensitive = (bool)e.NewValue;
		}
		[Category("Dictionary")]
		public bool CaseSensitive {
			get { return (bool)GetValue(CaseSensitiveProperty); }
			set { SetValue(CaseSensitiveProperty, value); }
		}
		/// <summary>
		/// Unlike the ISpell source's callback, this one forwards a null Encoding to the dictionary
		/// as well.
		/// </summary>
		static void OnEncodingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			SpellCheckerDictionarySource source = (SpellCheckerDictionarySource)d;
			if (source.Dictionary != null)
				source.Dictionary.Encoding = (Encoding)e.NewValue;
		}
		[Category("Dictionary")]
		public Encoding Encoding {
			get { return (Encoding)GetValue(EncodingProperty); }
			set { SetValue(EncodingProperty, value); }
		}
		/// <summary>
		/// An alphabet stream is required here, and a missing one is reported through UriValidator
		/// before loading. The finally block closes only the alphabet stream opened here, even if
		/// Load throws; dictionaryStream is left to whoever opened it.
		/// </summary>
		internal override void LoadCore(Stream dictionaryStream) {
			Stream alphabetStream = GetStream(AlphabetUri);
			if (alphabetStream == null)
				UriValidator.RaiseResourceNotFoundException(AlphabetUri);
			try {
				Dictionary.Load(dictionaryStream, alphabetStream);
			} finally {
				alphabetStream.Close();
			}
		}
		internal override SpellCheckerDictionary CreateDictionary() {
			return new SpellCheckerDictionary();
		}
		/// <summary>
		/// Freezable cloning asks CreateInstanceCore for a blank instance. Each subclass overrides
		/// it so that a clone keeps the concrete source type instead of becoming its parent type.
		/// </summary>
		protected override Freezable CreateInstanceCore() {
			return new SpellCheckerDictionarySource();
		}
	}
	/// <summary>
	/// A custom-dictionary variant of the alphabet-based source. It creates a
	/// SpellCheckerCustomDictionary, skips loading when neither URI was set locally, and remembers
	/// the file path of a dictionary read from a file.
	/// </summary>
	public class SpellCheckerCustomDictionarySource : SpellCheckerDictionarySource {
		public SpellCheckerCustomDictionarySource() { }
		internal override SpellCheckerDictionary CreateDictionary() {
			return new SpellCheckerCustomDictionary();
		}
		protected override Freezable CreateInstanceCore() {
			return new SpellCheckerCustomDictionarySource();
		}
		/// <summary>
		/// ReadLocalValue sees only locally set values, including bindings, and not values that
		/// come from styles or defaults. Loading is skipped only when both URIs are unset; with
		/// just AlphabetUri set, for example, base.Load still runs.
		/// </summary>
		protected override void Load() {
			bool hasDictionaryUri = ReadLocalValue(DictionaryUriProperty) != DependencyProperty.UnsetValue;
			bool hasAlphabetUri = ReadLocalValue(AlphabetUriProperty) != DependencyProperty.UnsetValue;
			if (!hasDictionaryUri && !hasAlphabetUri)
				return;
			base.Load();
		}
		/// <summary>
		/// After the base load, a dictionary read from a FileStream gets that file's name stored in
		/// DictionaryPath. For any other kind of stream, DictionaryPath is not touched.
		/// </summary>
		internal override void LoadCore(Stream dictionaryStream) {
			base.LoadCore(dictionaryStream);
			MayBe
				.Do<FileStream>(dictionaryStream as FileStream, s => {
					Dictionary.DictionaryPath = s.Name;
				});
		}
	}
	/// <summary>
	/// Unlike SpellCheckerDictionarySource, this source needs a grammar stream as well as the
	/// dictionary, while its alphabet stream is optional.
	/// </summary>
	public class SpellCheckerISpellDictionarySource : DictionarySource<SpellCheckerISpellDictionary> {
		public static readonly DependencyProperty GrammarUriProperty = DependencyProperty.Register("GrammarUri", typeof(Uri), typeof(SpellCheckerISpellDictionarySource),
	new PropertyMetadata(new PropertyChangedCallback(ValidateUri)));
		public static readonly DependencyProperty AlphabetUriProperty = DependencyProperty.Register("AlphabetUri", typeof(Uri), typeof(SpellCheckerISpellDictionarySource),
			new PropertyMetadata(new PropertyChangedCallback(ValidateUri)));
		public static readonly DependencyProperty CaseSensitiveProperty = DependencyProperty.Register("CaseSensitive", typeof(bool), typeof(SpellCheckerISpellDictionarySource),
			new PropertyMetadata(false, new PropertyChangedCallback(OnCaseSensitiveChanged)));
		public static readonly DependencyProperty EncodingProperty = DependencyProperty.Register("Encoding", typeof(Encoding), typeof(SpellCheckerISpellDictionarySource),
			new PropertyMetadata(null, new PropertyChangedCallback(OnEncodingChanged)));
		public SpellCheckerISpellDictionarySource() {}
		[Category("Dictionary")]
		[Localizability(LocalizationCategory.NeverLocalize), TypeConverter(typeof(UriTypeConverter))]
		public Uri GrammarUri {
			get { return (Uri)GetValue(GrammarUriProperty); }
			set { SetValue(GrammarUriProperty, value); }
		}
		[Category("Dictionary")]
		[Localizability(LocalizationCategory.NeverLocalize), TypeConverter(typeof(UriTypeConverter))]
		public Uri AlphabetUri {
			get { return (Uri)GetValue(AlphabetUriProperty); }
			set { SetValue(AlphabetUriProperty, value); }
		}
		static void OnCaseSensitiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			SpellCheckerISpellDictionarySource source = (SpellCheckerISpellDictionarySource)d;
			if(source.Dictionary != null)
				source.Dictionary.CaseSensitive = (bool)e.NewValue;
		}
		[Category("Dictionary")]
		public bool CaseSensitive {
			get { return (bool)GetValue(CaseSensitiveProperty); }
			set { SetValue(CaseSensitiveProperty, value); }
		}
		static void OnEncodingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			SpellCheckerISpellDictionarySource source = (SpellCheckerISpellDictionarySource)d;
			// The type test drops null, so clearing Encoding leaves the dictionary's current
			// encoding in place.
			if (source.Dictionary != null && e.NewValue is Encoding)
				source.Dictionary.Encoding = (Encoding)e.NewValue;
		}
		[Category("Dictionary")]
		public Encoding Encoding {
			get { return (Encoding)GetValue(EncodingProperty); }
			set { SetValue(EncodingProperty, value); }
		}
		/// <summary>
		/// GrammarUri must resolve to a stream, but AlphabetUri may yield none. A null alphabet
		/// stream is passed on to LoadFromStream and skipped when closing. Both streams opened here
		/// are closed in finally, but dictionaryStream is not.
		/// </summary>
		internal override void LoadCore(Stream dictionaryStream) {
			Stream grammarStream = GetStream(GrammarUri);
			if (grammarStream == null)
				UriValidator.RaiseResourceNotFoundException(GrammarUri);
			Stream alphabetStream = GetStream(AlphabetUri);
			try {
				Dictionary.LoadFromStream(dictionaryStream, grammarStream, alphabetStream);
			}
			finally {
				grammarStream.Close();
				if (alphabetStream != null)
					alphabetStream.Close();
			}
		}
		internal override SpellCheckerISpellDictionary CreateDictionary() {
			return new SpellCheckerISpellDictionary();
		}
		protected override Freezable CreateInstanceCore() {
			return new SpellCheckerISpellDictionarySource();
		}
	}
	/// <summary>
	/// Inherits every ISpell property and the grammar/alphabet loading, and changes only the
	/// dictionary type it creates.
	/// </summary>
	public class SpellCheckerOpenOfficeDictionarySource : SpellCheckerISpellDictionarySource {
		public SpellCheckerOpenOfficeDictionarySource() { }
		internal override SpellCheckerISpellDictionary CreateDictionary() {
			return new SpellCheckerOpenOfficeDictionary();
		}
		protected override Freezable CreateInstanceCore() {
			return new SpellCheckerOpenOfficeDictionarySource();
		}
	}
	/// <summary>
	/// Hunspell loading takes only a dictionary stream and a grammar stream, so this source has no
	/// alphabet, CaseSensitive or Encoding properties.
	/// </summary>
	public class HunspellDictionarySource : DictionarySource<HunspellDictionary> {
		public static readonly DependencyProperty GrammarUriProperty = DependencyProperty.Register("GrammarUri", typeof(Uri), typeof(HunspellDictionarySource),
			new PropertyMetadata(new PropertyChangedCallback(ValidateUri)));
		public HunspellDictionarySource() {}
		[Category("Dictionary")]
		[Localizability(LocalizationCategory.NeverLocalize), TypeConverter(typeof(UriTypeConverter))]
		public Uri GrammarUri {
			get { return (Uri)GetValue(GrammarUriProperty); }
			set { SetValue(GrammarUriProperty, value); }
		}
		/// <summary>
		/// The grammar stream is required, and it is closed in finally whether or not
		/// LoadFromStream succeeds.
		/// </summary>
		internal override void LoadCore(Stream dictionaryStream) {
			Stream grammarStream = GetStream(GrammarUri);
			if (grammarStream == null)
				UriValidator.RaiseResourceNotFoundException(GrammarUri);
			try {
				Dictionary.LoadFromStream(dictionaryStream, grammarStream);
			} finally {
				grammarStream.Close();
			}
		}
		internal override HunspellDictionary CreateDictionary() {
			return new HunspellDictionary();
		}
		protected override Freezable CreateInstanceCore() {
			return new HunspellDictionarySource();
		}
	}
	/// <summary>
	/// The message embeds the URI's string form, for example Resource "en.dic" not found.
	/// </summary>
	public class ResourceNotFoundException : Exception {
		public ResourceNotFoundException(Uri resource)
			: base(string.Format("Resource \"{0}\" not found.", resource)) {
		}
	}
}
