namespace Evtaria.DataAccess.EA.Policies
{
	/// <summary>
	/// Explicit values 0 to 2. Only Template is hidden from the UI.
	/// </summary>
	public enum PolicyTypes
	{
		/// <summary>
		/// Normal policy, visible in UI
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Policy template, not visible in UI
		/// </summary>
		Template = 1,
		/// <summary>
		/// Built-in policy, visible in UI
		/// </summary>
		System = 2,
		Callout = 3,
	}
}
