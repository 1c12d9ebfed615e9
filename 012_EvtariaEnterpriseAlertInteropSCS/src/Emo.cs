/*
 * Copies an EnterpriseManagementObject's Id and each of its property values, in source order, into
 * plain Emso wrappers.
 */
using System;
using System.Collections.Generic;
using Microsoft.EnterpriseManagement.Common;

namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
	public class Emo
	{
		#region Members

		private IList<Emso> m_listValues = null;

		#endregion

		#region Methods

		public Emo(EnterpriseManagementObject emo)
		{
			this.Id = emo.Id;
			foreach (var v in emo.Values)
			{ 
				string strTypeName = null;
				if (v.Type != null) strTypeName = v.Type.Name;
				// A value counts as complex only when its property type is an enum; a null Type
				// gives a null type name and false.
				Emso simpleObject = new Emso(strTypeName, v.Type != null && v.Type.Type == Microsoft.EnterpriseManagement.Configuration.ManagementPackEntityPropertyTypes.@enum, v.Value);
				Values.Add(simpleObject);
			}
		}

		#endregion

		#region Properties

		public Guid Id { get; private set; }

		public IList<Emso> Values
		{
			get
			{ 
				if (m_listValues == null) m_listValues = new List<Emso>();
				return m_listValues;
			}
		}

		#endregion
	}
}
