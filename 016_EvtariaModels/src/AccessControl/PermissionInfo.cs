/*
 * Holds one permission definition whose stored state is raw integers, with typed enum views
 * computed from them on each read through EnumHelper. Setters of the enum views write back the
 * integer, so the integer is the single stored value. PermissionName and ToString give a display
 * form, and Clone copies every member, cloning each dependency in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evtaria.Common.Conversion;

namespace Evtaria.Models.AccessControl
{
	[Serializable()]
	[DataContract()]
	public class PermissionInfo : ICloneable
	{
		/// <summary>
		/// Only a non-empty value overrides the enum-name fallback in PermissionName.
		/// </summary>
		private string permissionName;

		[DataMember()]
		public int PermissionID { get; set; }
		/// <summary>
		/// Not a data member; it is derived from PermissionID with None passed as the fallback, and
		/// setting it replaces PermissionID.
		/// </summary>
		public PermissionTypes Permission
        {
            get { return EnumHelper.ParseToEnum(PermissionID, PermissionTypes.None); }
			set { PermissionID = (int)value; }
		}

		[DataMember()]
		public int PermissionOptionsRaw { get; set; }
		/// <summary>
		/// Read-only view of PermissionOptionsRaw; with no setter, options change only through the
		/// raw integer.
		/// </summary>
		public PermissionTypeOptions PermissionOptions
		{
            get { return EnumHelper.ParseToEnum(PermissionOptionsRaw, PermissionTypeOptions.None); }
		}

		[DataMember()]
		public int SectionID { get; set; }
		public PermissionSections Section
		{
            get { return EnumHelper.ParseToEnum(SectionID, PermissionSections.None); }
			set { SectionID = (int)value; }
		}
		
		[DataMember()]
		public int? Scope { get; set; }
		public ScopeTypes ScopeType
		{
			get
			{
				// A null Scope and a value TryParseToEnum rejects both yield No, so ScopeType
				// cannot tell them apart.
				if (!Scope.HasValue)
					return ScopeTypes.No;

				ScopeTypes scopeType = ScopeTypes.No;
				if (EnumHelper.TryParseToEnum(Scope.Value, out scopeType))
					return scopeType;
				else
					return ScopeTypes.No;
			}
            set { Scope = (int)value; }
		}

		[DataMember()]
		public int AllowedScopes { get; set; }
		[DataMember()]
		public int Order { get; set; }
		[DataMember()]
		public List<PermissionDependency> Dependencies { get; set; }
		[DataMember()]
		public bool Visible { get; set; }
		public string PermissionName
		{
			get
			{
				if (!string.IsNullOrEmpty(permissionName))
					return permissionName;
									
				return Permission.ToString();
			}
			set { permissionName = value; }
		}

		public override string ToString()
		{
			// Gives the display name, a colon and the ScopeType flags as rendered by EnumHelper.
			return string.Format("{0}: {1}", PermissionName, EnumHelper.FlagsToString<ScopeTypes>(ScopeType));
		}

		/// <summary>
		/// Because PermissionName returns the enum name when no name is set, the clone stores that
		/// text explicitly and no longer follows later Permission changes.
		/// </summary>
		public object Clone()
		{
			// Initializer order matters: Permission and then PermissionID both set the ID, and
			// ScopeType overwrites Scope with the parsed value, so an unparsable Scope becomes No
			// in the clone.
			PermissionInfo clone = new PermissionInfo()
			{
				AllowedScopes = this.AllowedScopes,
				Order = this.Order,				
				Permission = this.Permission,
				PermissionID = this.PermissionID,
				PermissionName = this.PermissionName,
				PermissionOptionsRaw = this.PermissionOptionsRaw,
				Scope = this.Scope,
				ScopeType = this.ScopeType,
				Section = this.Section,
				SectionID = this.SectionID,
				Visible = this.Visible,
				Dependencies = Dependencies == null ? null : Dependencies.Select(d => d.Clone() as PermissionDependency).ToList()
			};

			return clone;
		}
	}
}
