using System;
using System.Linq.Expressions;
using System.Linq;

namespace Evtaria.DataAccess.EA
{
  /// <summary>
  /// Enables the efficient, dynamic composition of query predicates.
  /// </summary>
  public static class PredicateBuilder
  {
    /// <summary>
    /// Creates a predicate that evaluates to true.
    /// </summary>
    public static Expression<Func<T, bool>> True<T>() { return f => true; }

    /// <summary>
    /// Creates a predicate that evaluates to false.
    /// </summary>
    public static Expression<Func<T, bool>> False<T>() { return f => false; }

    /// <summary>
    /// Creates a predicate expression based on the or condition
    /// </summary>
    public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expr1,
                                Expression<Func<T, bool>> expr2)
    {
        // Rebinds expr2 to expr1's parameter by invoking it, so both bodies share one lambda
        // parameter; providers that cannot translate InvocationExpression will reject the result.
        var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
        return Expression.Lambda<Func<T, bool>>(Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
    }

    /// <summary>
    /// Creates a predicate expression based on the and condition
    /// </summary>
    public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expr1,
                                Expression<Func<T, bool>> expr2)
    {
        // Same rebinding as Or; AndAlso short-circuits, so expr2 is not evaluated when expr1 is
        // false.
        var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
        return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
    }
  }
}
