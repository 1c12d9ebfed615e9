/*
 * Groups the module config params of one list entry, keyed by name in ConfigParams, which starts
 * empty. It also carries an ID, a ServiceID set only within the assembly, and a ModifyOperation
 * that OperationFromString parses from text.
 */
using Evtaria.Common.Conversion;
using System.Collections.Generic;

namespace Evtaria.Modules.Configuration
{
	internal class ModuleConfigListMember
	{
		#region Properties

		public int ID { get; set; }

		public ModifyOperation ModifyOperation { get; set; }

		public void OperationFromString(string strModifyOperation)
		{
			ModifyOperation = (ModifyOperation) EnumHelper.ParseToEnum(typeof (ModifyOperation), strModifyOperation, true,
																		ModifyOperation.None);
		}

        public string ServiceID { get; internal set; }

        public Dictionary<string, ModuleConfigParam> ConfigParams { get; set; } = new Dictionary<string, ModuleConfigParam>();

		#endregion

	}
}
