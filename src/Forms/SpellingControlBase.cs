/*
 * Base user control that holds a SpellChecker; subclasses must fill their form from a
 * SuggestionCollection.
 */
namespace DevExpress.Xpf.SpellChecker.Forms {
	using System.Windows.Controls;
	using DevExpress.XtraSpellChecker;
	public abstract class SpellingControlBase : UserControl {
		public SpellChecker SpellChecker { get; set; }
		public abstract void PopulateFormSuggestions(SuggestionCollection suggestions);
	}
}
