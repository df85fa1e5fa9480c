/*
 * A named value source of the built HMI: VisionControl binds element properties to its Value; a
 * resolver finds an expression by the source name stored in the designer.
 */
namespace BraviLio.Common.WPF.Runtime.WPF.Attributes.Events
{
    public interface IPropertyExpression
    {
        object Value { get; set; }
    }

    public interface IPropertyExpressionResolver
    {
        IPropertyExpression ResolveExpression(string name);
    }
}
