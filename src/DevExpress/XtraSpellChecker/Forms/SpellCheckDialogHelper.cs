/*
 * Links a spelling-check form to the search strategy of its spell checker, and shows simple
 * message dialogs. SpellingFormHelper takes the form at construction and hooks events through
 * overridable subscribe methods. It sends suggestion lists to the form and asks each error's rules
 * controller how to classify that error, while derived classes react to each new error. Dispose
 * unhooks the events and drops the form. DialogHelper builds a dialog with wrapped text that takes
 * its owner's theme and window, shows it later on the current dispatcher and passes the result to
 * an optional callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;

namespace DevExpress.XtraSpellChecker.Forms {
    public abstract class SpellingFormHelper : IDisposable {
        Xpf.SpellChecker.Forms.SpellingControlBase spellCheckForm;
        /// <summary>
        /// Calls the virtual SubscribeToEvents, so a derived override runs before the derived
        /// constructor body and cannot rely on fields that body sets.
        /// </summary>
        protected SpellingFormHelper(Xpf.SpellChecker.Forms.SpellingControlBase spellCheckForm) {
            this.spellCheckForm = spellCheckForm;
            SubscribeToEvents();
        }
        public virtual Xpf.SpellChecker.Forms.SpellingControlBase SpellCheckForm { get { return spellCheckForm; } }
        /// <summary>
        /// Read again from the form's spell checker on every access rather than stored.
        /// </summary>
        public virtual Strategies.SearchStrategy SearchStrategy { get { return SpellCheckForm.SpellChecker.SearchStrategy; } }
        public virtual void PopulateFormSuggestions(SuggestionCollection suggestions) {
            SpellCheckForm.PopulateFormSuggestions(suggestions);
        }
        protected virtual void SubscribeToEvents() { }
        protected virtual void UnSubscribeFromEvents() { }
        /// <summary>
        /// True when the strategy's dictionary helper returns a non-null custom dictionary.
        /// </summary>
        protected virtual bool CustomDictionaryExits() {
            return SearchStrategy.DictionaryHelper.GetCustomDictionary() != null;
        }
        protected virtual bool IsRepeatedWordError(Rules.SpellCheckErrorBase error) {
            return error.RulesController.IsRepeatedWordError(error);
        }
        protected virtual bool IsNotInDictionaryWordError(Rules.SpellCheckErrorBase error) {
            return error.RulesController.IsNotInDictionaryWordError(error);
        }
        public abstract void OnNewErrorFound(Rules.SpellCheckErrorBase error);
        #region IDisposable Members
        /// <summary>
        /// Unsubscribing runs while the form is still set; afterwards the base SpellCheckForm
        /// returns null.
        /// </summary>
        public void Dispose() {
            UnSubscribeFromEvents();
            this.spellCheckForm = null;
        }
        #endregion
    }

    public static class DialogHelper {
        public static DispatcherOperation ShowDialog(string title, string text, FrameworkElement owner, DialogClosedDelegate onClosing, MessageBoxButton buttons) {
            TextBlock textControl = new TextBlock {
                Text = text,
                Margin = new Thickness(5)
            };
            textControl.TextWrapping = TextWrapping.Wrap;
            textControl.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            textControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            var dialog = new DXDialogWindow(title, buttons);
            // A null owner, or a walker with no theme name, leaves the dialog on its default
            // theme.
            if (owner != null) {
                ThemeTreeWalker treeWalker = ThemeManager.GetTreeWalker(owner);
                if (treeWalker != null && !string.IsNullOrEmpty(treeWalker.ThemeName))
                {
                    ThemeManager.SetThemeName(dialog, treeWalker.ThemeName);
                }
            }
            dialog.Content = textControl;
            Window owningWindow = LayoutHelper.FindParentObject<Window>(owner);
            dialog.Owner = owningWindow;
            dialog.ResizeMode = ResizeMode.NoResize;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowIcon = false;
            dialog.MinWidth = 200;
            dialog.SizeToContent = SizeToContent.WidthAndHeight;
            dialog.ShowInTaskbar = false;
            // The dialog is not shown during this call; it opens when the dispatcher runs the
            // queued delegate, whose return value becomes the operation's result.
            return Dispatcher.CurrentDispatcher.BeginInvoke(new Func<bool?>(() => {
                dialog.ShowDialogWindow();
                if (onClosing != null)
                    onClosing(dialog.DialogResult);
                return dialog.DialogResult;
            }));
        }
        public static DispatcherOperation ShowDialog(string title, string text, FrameworkElement owner, MessageBoxButton button) {
            return ShowDialog(title, text, owner, null, button);
        }
    }
}
