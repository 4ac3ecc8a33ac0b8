/*
 * Wraps a spell-checker dictionary in WPF Freezable objects whose Culture and DictionaryUri are
 * dependency properties. A typed source creates its dictionary and listens for its loading event.
 * When that event fires, the source resolves DictionaryUri to a stream through application
 * resources, content files, remote site-of-origin streams, then local files or a web download. It
 * then hands the stream to the subclass parser and closes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.IO;
using System.Windows.Resources;
using System.ComponentModel;
using DevExpress.XtraSpellChecker;

namespace DevExpress.Xpf.SpellChecker {
    internal class StubClass {

    }
    /// <summary>
    /// Freezable that only carries a DataContext value. CreateInstanceCore returns an empty helper,
    /// which Freezable cloning then fills by copying property values.
    /// </summary>
    public class DictionarySourceBindingHelper : Freezable {
        public static readonly DependencyProperty DataContextProperty = 
            DependencyProperty.Register("DataContext", typeof(object), typeof(DictionarySourceBindingHelper), new PropertyMetadata(null));
        public object DataContext {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }
        protected override Freezable CreateInstanceCore() {
            return new DictionarySourceBindingHelper();
        }
    }
    /// <summary>
    /// Owner is internal and is assigned from outside this class.
    /// </summary>
    public class DictionarySourceCollection : System.Collections.ObjectModel.ObservableCollection<DictionarySourceBase> {
        internal DependencyObject Owner { get; set; }
    }
    public abstract class DictionarySourceBase : Freezable {
        public static readonly DependencyProperty CultureProperty =
            DependencyProperty.Register("Culture", typeof (CultureInfo), typeof (DictionarySourceBase),
                new PropertyMetadata(OnCultureChanged));
        /// <summary>
        /// PropertyMetadata needs a static callback, so this one forwards to the instance and each
        /// subclass reacts in its own way. It fires only on real changes, not for the default null.
        /// </summary>
        private static void OnCultureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DictionarySourceBase) d).OnCultureChanged();
        }
        public CultureInfo Culture {
            get { return (CultureInfo)GetValue(CultureProperty); }
            set { SetValue(CultureProperty, value); }
        }
        protected abstract void OnCultureChanged();
        public static readonly DependencyProperty DictionaryUriProperty =
            DependencyProperty.Register("DictionaryUri", typeof(System.Uri), typeof(DictionarySourceBase), new PropertyMetadata(ValidateUri));
        /// <summary>
        /// Runs as the DictionaryUri change callback, after the new value is stored. Outside the
        /// designer it returns at once, so validation only happens at design time.
        /// </summary>
        protected static void ValidateUri(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (!DesignerProperties.GetIsInDesignMode(d)) return;
            Native.UriValidator.Validate((System.Uri)e.NewValue);
        }
        public System.Uri DictionaryUri {
            get { return (System.Uri)GetValue(DictionaryUriProperty); }
            set { SetValue(DictionaryUriProperty, value); }
        }
        internal DictionaryBase Dictionary { get; set; }
        internal abstract ISpellCheckerDictionary GetDictionaryInstance();
        /// <summary>
        /// Returns the first stream found, and null for a null URI. The file step runs last, so a
        /// URI that also matches a resource or content file is read from the application instead.
        /// </summary>
        internal virtual Stream GetStream(System.Uri uri) {
            if (uri == null) return null;
            Stream stream;
            if (TryGetResourceStream(uri, out stream)) return stream;
            if (TryGetContentStream(uri, out stream)) return stream;
            if (TryGetRemoteStream(uri, out stream)) return stream;
            TryGetFileStream(uri, out stream);
            return stream;
        }
        bool TryGetFileStream(System.Uri uri, out Stream result) {
            try {
                // An existing local file opens read-only; FileShare.ReadWrite lets the open
                // succeed while other processes hold the file for writing.
                if (uri.IsAbsoluteUri && uri.IsFile && File.Exists(uri.LocalPath))
                    result = new FileStream(uri.LocalPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                else {
                    // Every other URI, including a local path that does not exist, is handed to
                    // WebClient and read whole into memory. Any failure gives false with a null
                    // result.
                    using (var client = new WebClient())
                        result = new MemoryStream(client.DownloadData(uri));
                }
                return true;
            }
            catch {
                result = null;
                return false;
            }
        }
        bool TryGetResourceStream(System.Uri uri, out Stream result) {
            try {
                // Exceptions, such as from URIs that are not application resources, become false,
                // so GetStream moves on to the next lookup.
                StreamResourceInfo resourceInfo = Application.GetResourceStream(uri);
                result = resourceInfo != null ? resourceInfo.Stream : null;
                return result != null;
            }
            catch {
                result = null;
                return false;
            }
        }
        bool TryGetContentStream(System.Uri uri, out Stream result) {
            try {
                StreamResourceInfo resourceInfo = Application.GetContentStream(uri);
                result = resourceInfo != null ? resourceInfo.Stream : null;
                return result != null;
            }
            catch {
                result = null;
                return false;
            }
        }
        bool TryGetRemoteStream(System.Uri uri, out Stream result) {
            try {
                StreamResourceInfo resourceInfo = Application.GetRemoteStream(uri);
                result = resourceInfo != null ? resourceInfo.Stream : null;
                return result != null;
            }
            catch {
                result = null;
                return false;
            }
        }
    }
    public abstract class DictionarySource<TDictionary> : DictionarySourceBase
        where TDictionary : DictionaryBase {
        /// <summary>
        /// CreateDictionary is called from the base constructor. An override therefore runs before
        /// the derived constructor body and must not rely on fields set there.
        /// </summary>
        protected DictionarySource() {
            Dictionary = CreateDictionary();
            Dictionary.DictionaryLoading += OnDictionaryLoading;
        }
        /// <summary>
        /// Typed view over the base slot; both names refer to the same dictionary object.
        /// </summary>
        internal new TDictionary Dictionary {
            get { return (TDictionary)base.Dictionary; }
            set { base.Dictionary = value; }
        }
        protected override void OnCultureChanged() {
            Dictionary.Culture = Culture;
        }
        internal override ISpellCheckerDictionary GetDictionaryInstance() {
            return Dictionary as ISpellCheckerDictionary;
        }
        /// <summary>
        /// Handled is set only after Load returns, so it is not set if loading throws.
        /// </summary>
        private void OnDictionaryLoading(object sender, DictionaryLoadingEventAgrs e) {
            Load();
            e.Handled = true;
        }
        /// <summary>
        /// When no stream is found, RaiseResourceNotFoundException is called with the URI. The
        /// finally block closes the stream even when LoadCore fails partway.
        /// </summary>
        protected virtual void Load() {
            Stream stream = GetStream(DictionaryUri);
            if (stream == null) Native.UriValidator.RaiseResourceNotFoundException(DictionaryUri);
            try {
                LoadCore(stream);
            }
            finally {
                stream.Close();
            }
        }

        internal abstract void LoadCore(Stream dictionaryStream);
        internal abstract TDictionary CreateDictionary();
    }
}
