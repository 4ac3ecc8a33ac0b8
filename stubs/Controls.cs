/*
 * Stand-in for the maker's WPF control suite (DevExpress.Xpf.Core, .Editors, .Bars), which no
 * registry here serves: a plain dialog window, theme names, a parent lookup, the two text editors
 * and the bar manager's context-menu property, as far as the library calls them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Core {
	public delegate void DialogClosedDelegate(bool? dialogResult);
	public class DXDialogWindow : Window {
		readonly MessageBoxButton buttons;
		public DXDialogWindow(string title, MessageBoxButton buttons) {
			Title = title;
			this.buttons = buttons;
		}
		public bool ShowIcon { get; set; }
		public bool? ShowDialogWindow() {
			var panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			if(buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel) {
				AddButton(panel, "Yes", true);
				AddButton(panel, "No", false);
			} else
				AddButton(panel, "OK", true);
			if(buttons == MessageBoxButton.OKCancel || buttons == MessageBoxButton.YesNoCancel)
				AddButton(panel, "Cancel", false);
			var root = new DockPanel();
			DockPanel.SetDock(panel, Dock.Bottom);
			root.Children.Add(panel);
			root.Children.Add(new ContentControl { Content = Content });
			Content = root;
			return ShowDialog();
		}
		void AddButton(Panel panel, string caption, bool result) {
			var button = new Button { Content = caption, MinWidth = 75, Margin = new Thickness(5) };
			button.Click += (s, e) => DialogResult = result;
			panel.Children.Add(button);
		}
	}
	public class ThemeTreeWalker {
		public string ThemeName { get; internal set; }
	}
	public static class ThemeManager {
		public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
		public static void SetThemeName(DependencyObject element, string name) {
			element.SetValue(ThemeNameProperty, name);
		}
		public static ThemeTreeWalker GetTreeWalker(DependencyObject element) {
			return new ThemeTreeWalker { ThemeName = (string)element.GetValue(ThemeNameProperty) };
		}
	}
}
namespace DevExpress.Xpf.Core.Native {
	public static class LayoutHelper {
		public static T FindParentObject<T>(DependencyObject element) where T : class {
			while(element != null && !(element is T))
				element = (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
			return element as T;
		}
	}
}
namespace DevExpress.Xpf.Editors {
	/// <summary>
	/// In this stub TextEdit is a plain TextBox, unlike the DevExpress editor, which is its own
	/// control that hosts an inner text box.
	/// </summary>
	public class TextEdit : TextBox { }
	public class MemoEdit : TextEdit { }
}
namespace DevExpress.Xpf.Bars {
	public static class BarManager {
		public static readonly DependencyProperty DXContextMenuProperty = DependencyProperty.RegisterAttached("DXContextMenu", typeof(ContextMenu), typeof(BarManager));
		public static ContextMenu GetDXContextMenu(DependencyObject element) {
			return (ContextMenu)element.GetValue(DXContextMenuProperty);
		}
		public static void SetDXContextMenu(DependencyObject element, ContextMenu value) {
			element.SetValue(DXContextMenuProperty, value);
		}
	}
}
