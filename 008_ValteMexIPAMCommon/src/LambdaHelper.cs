/*
 * Returns the member name from a lambda such as x => x.Name, unwrapping the Convert node that
 * appears when a value-type member is boxed to object; any other body shape throws
 * ArgumentException.
 */
using System;
using System.Linq.Expressions;
using System.Text;

namespace ValteMex.IPAM.Common
{
  public static class LambdaHelper
  {
    public static string GetPropertyName<TObject>(Expression<Func<TObject, object>> property)
    {
      MemberExpression expression = GetPropertyExpression(property);
      if (expression == null)
        throw new InvalidOperationException("Property is invalid or is not specified");
      return expression.Member.Name;
    }

    private static MemberExpression GetPropertyExpression<TObject>(Expression<Func<TObject, object>> expression)
    {
      MemberExpression memberExpression = null;
      // For example x => x.Id with an int Id arrives here as Convert(x.Id).
      if (expression.Body.NodeType == ExpressionType.Convert)
      {
        var body = (UnaryExpression) expression.Body;
        memberExpression = body.Operand as MemberExpression;
      }
      else if (expression.Body.NodeType == ExpressionType.MemberAccess)
      {
        memberExpression = expression.Body as MemberExpression;
      }
      if (memberExpression == null)
        throw new ArgumentException("Expression is invalid");
      return memberExpression;
    }
  }
}
