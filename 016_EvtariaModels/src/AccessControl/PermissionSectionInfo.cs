/*
 * Groups permission IDs under a section; SectionName falls back to the SectionType enum name
 * unless a non-empty name is set.
 */
using System.Collections.Generic;

namespace Evtaria.Models.AccessControl
{
	public class PermissionSectionInfo
	{
		private string sectionName;

		public PermissionSections SectionType { get; set; }
		public string SectionName	
		{
			get
			{
				if (!string.IsNullOrEmpty(sectionName))
					return sectionName;

				return SectionType.ToString();
			}
			set
			{
				sectionName = value;
			}
		}
		public List<int> PermissionIDs { get; set; }
	}
}
