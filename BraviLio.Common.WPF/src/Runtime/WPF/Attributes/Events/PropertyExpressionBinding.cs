/*
 * Records a pending binding: which dependency property on which element should follow the value
 * found under SourcePropertyPath. VisionControl keeps these records, and once an expression
 * resolver is set, it binds TargetProperty to the resolved expression's Value using BindingMode.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;

namespace BraviLio.Common.WPF.Runtime.WPF.Attributes.Events
{
    [Serializable]
    public class PropertyExpressionBinding
    {
        internal Controls.VisionControl control;

        private FrameworkElement targetObject;
        private DependencyProperty targetProperty;
        private string sourcePropertyPath;
        private BindingMode bindingMode;
        
        public FrameworkElement TargetObject => targetObject;
        public DependencyProperty TargetProperty => targetProperty;
        public string SourcePropertyPath => sourcePropertyPath;
        public BindingMode BindingMode => bindingMode;
        public IPropertyExpression Expression { get; set; }


        /// <summary>
        /// All four values are fixed here; only Expression can change later.
        /// </summary>
        public PropertyExpressionBinding(FrameworkElement targetObject, DependencyProperty targetProperty, string sourcePropertyPath, BindingMode bindingMode)
        {
            this.targetObject = targetObject;
            this.targetProperty = targetProperty;
            this.sourcePropertyPath = sourcePropertyPath;
            this.bindingMode = bindingMode;
        }
    }
}
