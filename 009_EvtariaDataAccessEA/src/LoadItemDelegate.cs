namespace Evtaria.DataAccess.EA
{
	/// <summary>
	/// A delegate that is called at each foreach
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="item"></param>
	public delegate bool LoadItemDelegate<T>(T item);
}
