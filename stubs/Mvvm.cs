/*
 * Stand-in for the maker's MVVM framework (DevExpress.Mvvm), which no registry here serves: the
 * dependency-property registrator, MayBe.Do, the Behavior base and TargetTypeAttribute, as far as
 * the library calls them.
 */
using System;
using System.Linq.Expressions;
using System.Windows;

namespace DevExpress.Mvvm.Native {
	public class DependencyPropertyRegistrator<T> where T : DependencyObject {
		public static DependencyPropertyRegistrator<T> New() {
			return new DependencyPropertyRegistrator<T>();
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty dependencyProperty, TProperty defaultValue, Action<T> changed) {
			return Register(property, out dependencyProperty, defaultValue, (d, value) => changed(d));
		}
		public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> property, out DependencyProperty dependencyProperty, TProperty defaultValue, Action<T, TProperty> changed) {
			string name = ((MemberExpression)property.Body).Member.Name;
			dependencyProperty = DependencyProperty.Register(name, typeof(TProperty), typeof(T),
				new PropertyMetadata(defaultValue, (d, e) => changed((T)d, (TProperty)e.NewValue)));
			return this;
		}
	}
	public static class MayBe {
		/// <summary>
		/// This stub returns nothing, whereas DevExpress's MayBe.Do returns its input, or null for
		/// a null input, so calls to it can be chained.
		/// </summary>
		public static void Do<TInput>(this TInput input, Action<TInput> action) where TInput : class {
			if(input != null)
				action(input);
		}
	}
}
namespace DevExpress.Mvvm.UI.Native {
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class TargetTypeAttribute : Attribute {
		public TargetTypeAttribute(Type targetType) {
			TargetType = targetType;
		}
		public Type TargetType { get; private set; }
	}
}
namespace DevExpress.Mvvm.UI.Interactivity {
	public abstract class Behavior<T> : Freezable where T : DependencyObject {
		public T AssociatedObject { get; private set; }
		public void Attach(DependencyObject associatedObject) {
			AssociatedObject = (T)associatedObject;
			OnAttached();
		}
		public void Detach() {
			OnDetaching();
			Dispatcher.BeginInvoke(new Action(() => AssociatedObject = null));
		}
		protected virtual void OnAttached() { }
		protected virtual void OnDetaching() { }
		protected override Freezable CreateInstanceCore() {
			return (Freezable)Activator.CreateInstance(GetType());
		}
	}
}
