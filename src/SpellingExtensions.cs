/*
 * Finds the spelling error at a text position or screen point in an editor and returns the
 * commands the spell checker offers for it. Each public overload looks up the editor's
 * CheckAsYouTypeBehavior through BehaviorHelper and requires it to be activated. It then searches
 * the behavior's error list for the error and asks the spell checker for commands using the
 * behavior's operation manager. If any step finds nothing, the result is an empty sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Utils;
using DevExpress.XtraSpellChecker;
using DevExpress.XtraSpellChecker.Parser;
using DevExpress.XtraSpellChecker.Rules;
using DevExpress.XtraSpellChecker.Strategies;
using DevExpress.Xpf.SpellChecker.Native;

namespace DevExpress.Xpf.SpellChecker {
    public static class SpellingExtensions {
        /// <summary>
        /// Scans the error list in order, and the first error whose range contains the position
        /// wins. Both ends count: for an error from 5 to 9, positions 5 and 9 match but 10 does
        /// not. A null error list returns null.
        /// </summary>
        static SpellCheckErrorBase GetSpellCheckError(CheckAsYouTypeBehavior behavior, Position position) {
            ArrayList errors = behavior.SearchStrategy.ErrorList;
            if (errors == null)
                return null;
            for (int i = 0; i < errors.Count; i++) {
                SpellCheckErrorBase error = (SpellCheckErrorBase)errors[i];
                if (Position.IsGreaterOrEqual(position, error.StartPosition) && Position.IsLessOrEqual(position, error.FinishPosition))
                    return error;
            }
            return null;
        }
        /// <summary>
        /// Maps the point through the behavior's adapter, and a point that lands on no text
        /// position returns null without searching.
        /// </summary>
        static SpellCheckErrorBase GetSpellCheckError(CheckAsYouTypeBehavior behavior, Point point) {
            Position position = behavior.Adapter.GetPositionFromPoint(point);
            if (position == null)
                return null;
            return GetSpellCheckError(behavior, position);
        }
        public static IEnumerable<SpellCheckerCommand> GetErrorOperationCommands(this DependencyObject editor, Position position) {
            Guard.ArgumentNotNull(editor, "editor");
            Guard.ArgumentNotNull(position, "position");
            CheckAsYouTypeBehavior behavior = BehaviorHelper.Instance.TryGetBehavior(editor);
            // Without an attached and activated behavior there is no error list to search, so the
            // empty sequence below is returned instead of null.
            if (behavior != null && behavior.IsActivated) {
                SpellCheckErrorBase error = GetSpellCheckError(behavior, position);
                if (error != null)
                    return behavior.SpellChecker.GetCommandsByError(behavior.OperationManager, error);
            }
            return Enumerable.Empty<SpellCheckerCommand>();
        }
        /// <summary>
        /// Point is a struct, so only editor needs a null guard here.
        /// </summary>
        public static IEnumerable<SpellCheckerCommand> GetErrorOperationCommands(this DependencyObject editor, Point point) {
            Guard.ArgumentNotNull(editor, "editor");
            CheckAsYouTypeBehavior behavior = BehaviorHelper.Instance.TryGetBehavior(editor);
            if (behavior != null && behavior.IsActivated) {
                SpellCheckErrorBase error = GetSpellCheckError(behavior, point);
                if (error != null)
                    return behavior.SpellChecker.GetCommandsByError(behavior.OperationManager, error);
            }
            return Enumerable.Empty<SpellCheckerCommand>();
        }
        /// <summary>
        /// Wraps the character index in an IntPosition and calls the Position overload, so the same
        /// guards and error lookup apply.
        /// </summary>
        public static IEnumerable<SpellCheckerCommand> GetErrorOperationCommands(this DependencyObject editor, int position) {
            return editor.GetErrorOperationCommands(new IntPosition(position));
        }
    }
}
