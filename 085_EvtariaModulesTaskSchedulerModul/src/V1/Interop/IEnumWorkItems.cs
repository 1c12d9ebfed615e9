using System.Runtime.InteropServices;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler.V1.Interop
{
	/// <summary>
	/// The IEnumWorkItems interface allows you to enumerate work items within a database.
	/// </summary>
	[ComImport]
	[Guid("148BD528-A2AB-11CE-B11F-00AA00530503")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IEnumWorkItems
	{
		/// <summary>
		/// Use the Next method to fetch a specified number of items in the enumeration sequence.
		/// </summary>
		void Next([In] uint RequestCount, out System.IntPtr Names, out uint Fetched);
		/// <summary>
		/// Use the Skip method to skip a specified number of items in the enumeration sequence.
		/// </summary>
		void Skip([In] uint Count);
		/// <summary>
		/// Use the Reset method to reset the item traversal to the beginning.
		/// </summary>
		void Reset();
		/// <summary>
		/// Use the Clone method to create a new enumerator that contains the same enumeration state as the current one. 
		/// Using this function, you can record a particular point in the enumeration sequence and return to that point
		/// at a later time. The new enumerator shares the same list snapshot as the original enumerator.
		/// </summary>
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumWorkItems EnumWorkItems);
	}	//End of interface IEnumWorkItems.
}   //End of namespace.
