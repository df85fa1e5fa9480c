/*
 * Base view model. Property values live in one dictionary keyed by property name, so a property
 * is written as get => GetProperty<T>(); set => SetProperty(value); and the caller's member name
 * becomes the key. The expression forms take the name from a lambda such as () => X instead.
 * A value that was never set reads as default(T).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace BraviLio.Common.WPF.Core
{
    /// <summary>
    /// 可观察对象
    /// 属性值按属性名保存，赋值时通知界面
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            if (propertyName != null && _values.TryGetValue(propertyName, out var value) && value is T t)
                return t;
            return default(T);
        }

        protected T GetProperty<T>(Expression<Func<T>> expression)
        {
            return GetProperty<T>(GetPropertyName(expression));
        }

        /// <summary>
        /// An equal value is stored again but raises no PropertyChanged.
        /// </summary>
        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            SetProperty(value, false, propertyName);
        }

        /// <summary>
        /// With forceNotify true, PropertyChanged is raised even when the value is unchanged.
        /// </summary>
        protected void SetProperty<T>(T value, bool forceNotify, [CallerMemberName] string propertyName = null)
        {
            bool changed = !EqualityComparer<T>.Default.Equals(GetProperty<T>(propertyName), value);
            _values[propertyName] = value;
            if (changed || forceNotify)
                OnPropertyChanged(propertyName);
        }

        protected void SetProperty<T>(T value, Expression<Func<T>> expression)
        {
            SetProperty(value, GetPropertyName(expression));
        }

        /// <summary>
        /// For properties with their own backing field; returns whether the field changed.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        private static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            // () => X compiles to a member access on this, possibly wrapped in a conversion.
            Expression body = expression.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("Expression must name a property", nameof(expression));
        }
    }
}
