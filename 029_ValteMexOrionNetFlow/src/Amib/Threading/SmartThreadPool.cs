using System;
using System.Threading;

namespace Amib.Threading
{
	#region CallToPostExecute

	/// <summary>
	/// Describes when to execute the Post Execute call back
	/// </summary>
	[FlagsAttribute]
	public enum CallToPostExecute
	{
		/// <summary>
		/// Never call to the PostExecute call back.
		/// </summary>
		Never = 0x00,

		/// <summary>
		/// Call to the PostExecute only when the work item is cancelled.
		/// </summary>
		WhenWorkItemCanceled = 0x01,

		/// <summary>
		/// Call to the PostExecute only when the work item is not cancelled.
		/// </summary>
		WhenWorkItemNotCanceled = 0x02,

		/// <summary>
		/// Always call to the PostExecute.
		/// </summary>
		Always = WhenWorkItemCanceled | WhenWorkItemNotCanceled,
	}

	#endregion

	/// <summary>
	/// Represents a wait-able results which returns a result
	/// </summary>
	/// <typeparam name="TResult">The type of the result</typeparam>
	public interface IWorkItemResult<TResult> : IWaitableResult
	{
		/// <summary>
		/// Gets an indication whether the asynchronous operation has completed.
		/// </summary>
		bool IsCompleted { get; }

		/// <summary>
		/// True once the work item has been cancelled, whether it was still queued or already
		/// running.
		/// </summary>
		bool IsCanceled { get; }

		/// <summary>
		/// Gets the user-defined object that contains context data
        /// for the work item method.
		/// </summary>
		object State { get; }

		/// <summary>
		/// Cancel the work item execution.
		/// If the work item is in the queue then it won't execute
		/// If it is completed, it will remain completed
		/// Otherwise, the behavior depends on the smartThreadPool.AreThreadsInUserMode property
		/// </summary>
		/// <returns>Returns true if the work item was not completed, otherwise false.</returns>
		bool Cancel();

		/// <summary>
		/// Cancel the work item execution.
		/// If the work item is in the queue then it won't execute
		/// If it is completed then the return value is false.
		/// If the abortExecution is true and the work item is running then the thread
		/// of the work item will be aborted.
		/// If abortExecution is false the result of IsCanceled evetually will be true.
		/// </summary>
		/// <returns>Returns true if the work item TimeoutException is not calls, otherwise false.</returns>
		bool Cancel(bool abortExecution);

		/// <summary>
		/// Gets the priority of the async work item
		/// </summary>
		WorkItemPriority WorkItemPriority { get; }

		/// <summary>
		/// Returns the result of the computation.
		/// If the computation completed due to an unhandled exception,
		/// the exception will be rethrown.
		/// </summary>
		TResult Result { get; }

		/// <summary>
		/// Gets the exception raised by the work item, if any.
		/// </summary>
		object Exception { get; }

		/// <summary>
		/// Returns the result of the computation.
		/// If the computation completed due to an unhandled exception,
		/// the exception will be rethrown.
		/// If cancel receives true it will abort the the thread of the executing workitem,
		/// but it is blocking the task untill the task exits.
		/// </summary>
		TResult GetResult();

		/// <summary>
		/// Returns the result of the computation.
		/// If the computation completed due to an unhandled exception,
		/// the exception will be rethrown.
		/// If the waiting has timed out then the TimeoutException will be calls.
		/// </summary>
		TResult GetResult(int millisecondsTimeout, bool exitContext);

		/// <summary>
		/// Returns the result of the computation.
		/// If the computation completed due to an unhandled exception,
		/// the exception will be rethrown.
		/// If the waiting has timed out then the TimeoutException will be calls.
		/// </summary>
		TResult GetResult(TimeSpan timeout, bool exitContext);

		/// <summary>
		/// Returns the result of the computation.
		/// If the computation completed due to an unhandled exception,
		/// the exception will be rethrown.
		/// If the waiting has timed out then the TimeoutException will be calls.
		/// If cancel signal is set then OperationCanceledException is called.
		/// </summary>
		TResult GetResult(int millisecondsTimeout, bool exitContext, WaitHandle cancelWaitHandle);

		/// <summary>
		/// Returns the result of the computation.
		/// If the computation completed due to an unhandled exception,
		/// the exception will be rethrown.
		/// If the waiting has timed out then the TimeoutException will be calls.
		/// If cancel signal is set then OperationCanceledException is called.
		/// </summary>
		TResult GetResult(TimeSpan timeout, bool exitContext, WaitHandle cancelWaitHandle);

		/// <summary>
		/// Returns the result of the computation.
		/// The result as the return value and the exception are set as out parameter. 
		/// This call doesn't throws exception.
		/// </summary>
		/// <remarks>
		/// The implementation of this function uses interlocked instructions
		/// although it is not used in performance critical code path, but
		/// the name of the function stress that I use interlocked
		/// </remarks>
		TResult GetResult(out Exception e);

		/// <summary>
		/// Returns the result of the computation.
		/// The result as the return value and the exception are set as out parameter. 
		/// This call doesn't throws exception.
		/// </summary>
		/// <remarks>
		/// The implementation of this function uses interlocked instructions
		/// although it is not used in performance critical code path, but
		/// the name of the function stress that I use interlocked
		/// </remarks>
		TResult GetResult(int millisecondsTimeout, bool exitContext, out Exception e);


		/// <summary>
		/// Returns the result of the computation.
		/// The result as the return value and the exception are set as out parameter. 
		/// This call doesn't throws exception.
		/// </summary>
		/// <remarks>
		/// The implementation of this function uses interlocked instructions
		/// although it is not used in performance critical code path, but
		/// the name of the function stress that I use interlocked
		/// </remarks>
		TResult GetResult(TimeSpan timeout, bool exitContext, out Exception e);

		/// <summary>
		/// Returns the result of the computation.
		/// The result as the return value and the exception are set as out parameter. 
		/// This call doesn't throws exception.
		/// </summary>
		/// <remarks>
		/// The implementation of this function uses interlocked instructions
		/// although it is not used in performance critical code path, but
		/// the name of the function stress that I use interlocked
		/// </remarks>
		TResult GetResult(int millisecondsTimeout, bool exitContext, WaitHandle cancelWaitHandle, out Exception e);

		/// <summary>
		/// Returns the result of the computation.
		/// The result as the return value and the exception are set as out parameter. 
		/// This call doesn't throws exception.
		/// </summary>
		/// <remarks>
		/// The implementation of this function uses interlocked instructions
		/// although it is not used in performance critical code path, but
		/// the name of the function stress that I use interlocked
		/// </remarks>
		TResult GetResult(TimeSpan timeout, bool exitContext, WaitHandle cancelWaitHandle, out Exception e);
	}

	/// <summary>
	/// Represents a wait-able results which returns a result
	/// </summary>
	public interface IWaitableResult
	{
		/// <summary>
		/// Returns the original WorkItemResult
		/// </summary>
		IWorkItemResult GetWorkItemResult();

		/// <summary>
		/// Returns the original WorkItemResult
		/// </summary>
		IWorkItemResult<TResult> GetWorkItemResultT<TResult>();
	}
}
