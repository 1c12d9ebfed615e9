using System;

namespace Evtaria.DataAccess.EA
{
	internal static class ObjectExtensions
	{
		/// <summary>
		/// Runs the action on the object and returns the object, so it can be set up inside an
		/// expression.
		/// </summary>
		public static T With<T>(this T obj, Action<T> action)
		{
			action(obj);
			return obj;
		}

		/// <summary>
		/// The function's result for the object, or the default value when the object is null.
		/// </summary>
		public static TResult With<T, TResult>(this T obj, Func<T, TResult> func) where T : class
		{
			return obj == null ? default(TResult) : func(obj);
		}
	}
}
