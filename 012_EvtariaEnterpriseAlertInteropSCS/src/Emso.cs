/*
 * Holds one property value, its type name and whether its property type was an enum, all set only
 * by the constructor.
 */
using Microsoft.EnterpriseManagement.Common;

namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
	public class Emso
	{
		#region Methods

		public Emso(string strTypeName, bool bIsComplexType, object value)
		{
			IsComplexType = bIsComplexType;
			TypeName = strTypeName;
			Value = value;
		}

		#endregion

		#region Properties

		public string TypeName { get; private set; }

		public bool IsComplexType { get; private set; }

		public object Value { get; private set; }

		#endregion
	}
}
