/*
 * Converts between database Entity rows and the model Entity. A null input gives null, or no
 * change in Update. In both directions a blank DisplayName falls back to Name, so the stored and
 * returned display names are never blank when Name is set.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models;
using System;

namespace Evtaria.DataAccess.EA.Entities
{
	public static class EntityExtensions
	{
		public static Models.Entity ToEntityInfo(this Database.Entity entity)
		{
			if (entity == null)
				return null;

			return new Models.Entity
			{
				UniqueID = entity.ID,
				ID = entity.EntityID,
				Name = entity.Name,
				DisplayName = string.IsNullOrWhiteSpace(entity.DisplayName) ? entity.Name : entity.DisplayName,
				Type = EnumHelper.ParseToEnum(entity.EntityType, EntityTypes.None),
				Deleted = entity.Deleted,
				ReferenceID = entity.ReferenceID
			};
		}

		public static Database.Entity ToEntity(this Models.Entity entityInfo)
		{
			if (entityInfo == null)
				return null;

			var entity = new Database.Entity();
			// Building a new row reuses Update, so both paths share one set of field rules.
			entity.Update(entityInfo);
			return entity;
		}

		public static void Update(this Database.Entity entity, Models.Entity entityInfo)
		{
			if (entity == null || entityInfo == null)
				return;

			// Update never sets the row's own ID, and a null model ID is stored as its default
			// value.
			entity.EntityID = entityInfo.ID.GetValueOrDefault();
			entity.EntityType = (int)entityInfo.Type;
			entity.Name = entityInfo.Name;
			entity.DisplayName = string.IsNullOrWhiteSpace(entityInfo.DisplayName) ? entityInfo.Name : entityInfo.DisplayName;
			entity.Deleted = entityInfo.Deleted;
			entity.ReferenceID = entityInfo.ReferenceID;
		}
	}
}
