namespace Evtaria.DataAccess.EA
{
	/// <summary>
	/// A delegate that is called at each foreach
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="data"></param>
	public delegate void UpdateDataDelegate<T>(T data);
}
