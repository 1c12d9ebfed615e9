namespace Evtaria.Modules.EA
{
	/// <summary>
	/// Base result of a connector task; a failed task means the parent service must re-initialize.
	/// </summary>
	public class ConnectorServiceTaskResult
	{
		/// <summary>
		/// A value indicating whether the task was executed successful.
		/// </summary>
		public bool WasSuccessful { get; set; }

		/// <summary>
		/// A value indicating that the parent service should be re-initializing.
		/// </summary>
		public bool ReInitializationRequired
		{
			get { return !WasSuccessful; }
		}

		/// <summary>
		/// Success is the default.
		/// </summary>
		public ConnectorServiceTaskResult()
		{
			WasSuccessful = true;
		}

		public ConnectorServiceTaskResult(bool bWasSuccessful)
		{
			WasSuccessful = bWasSuccessful;
		}
	}
}
