using System;

namespace Amib.Threading
{
	#region Func<TResult> Signature

	/// <summary>
	/// Encapsulates a method that returns a value.
	/// </summary>
	/// <typeparam name="TResult">The type of the return value of the method that this delegate encapsulates.</typeparam>
	/// <returns>The value of the TResult parameter contains the return value.</returns>
	public delegate TResult Func<TResult>();

	#endregion

	#region Func<T, TResult> Signature

	/// <summary>
	/// Encapsulates a method that returns a value.
	/// </summary>
	/// <typeparam name="T">The type of the first parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="TResult">The type of the return value.</typeparam>
	/// <param name="arg1">The value the T1 parameter.</param>
	/// <returns>The value of the TResult parameter contains the return value.</returns>
	public delegate TResult Func<T, TResult>(T arg1);

	#endregion

	#region Func<T1, T2, TResult> Signature

	/// <summary>
	/// Encapsulates a method that returns a value.
	/// </summary>
	/// <typeparam name="T1">The type of the first parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="T2">The type of the second parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="TResult">The type of the return value.</typeparam>
	/// <param name="arg1">The value the T1 parameter.</param>
	/// <param name="arg2">The value the T2 parameter.</param>
	/// <returns>The value of the TResult parameter contains the return value.</returns>
	public delegate TResult Func<T1, T2, TResult>(T1 arg1, T2 arg2);

	#endregion

	#region Func<T1, T2, T3, TResult> Signature

	/// <summary>
	/// Encapsulates a method that returns a value.
	/// </summary>
	/// <typeparam name="T1">The type of the first parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="T2">The type of the second parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="T3">The type of the third parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="TResult">The type of the return value.</typeparam>
	/// <param name="arg1">The value the T1 parameter.</param>
	/// <param name="arg2">The value the T2 parameter.</param>
	/// <param name="arg3">The value the T3 parameter.</param>
	/// <returns>The value of the TResult parameter contains the return value.</returns>
	public delegate TResult Func<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3);

	#endregion

	#region Func<T1, T2, T3, T4, TResult> Signature

	/// <summary>
	/// Encapsulates a method that returns a value.
	/// </summary>
	/// <typeparam name="T1">The type of the first parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="T2">The type of the second parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="T3">The type of the third parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="T4">The type of the forth parameter of the method that this delegate encapsulates. This type parameter is contravariant; that is, you can use either the type you specified or any type that is less derived.</typeparam>
	/// <typeparam name="TResult">The type of the return value.</typeparam>
	/// <param name="arg1">The value the T1 parameter.</param>
	/// <param name="arg2">The value the T2 parameter.</param>
	/// <param name="arg3">The value the T3 parameter.</param>
	/// <param name="arg4">The value the T4 parameter.</param>
	/// <returns>The value of the TResult parameter contains the return value.</returns>
	public delegate TResult Func<T1, T2, T3, T4, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

	#endregion
}
