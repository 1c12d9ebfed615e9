using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Globalization;
using System.Reflection;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Modules;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Tenants;

namespace Evtaria.DataAccess.EA.Modules
{
	public class ModuleServiceDataManager : BaseDataManager
	{
		#region Service Events

		public static bool ServiceEventExists( MMEADataContext context, int nModuleServiceID, string strObjectId )
		{
			return (from a in context.ModuleServiceEvents where a.ModuleServiceID == nModuleServiceID && a.ObjectID == strObjectId select a).Any();
		}

		public static bool ServiceEventExists( string strObjectId, int nModuleServiceID )
		{
			using( var context = GetDataContext() )
			{
				return ServiceEventExists( context, nModuleServiceID, strObjectId );
			}
		}

		public static DateTime? GetServiceEventTimestamp( int nModuleServiceID, string strObjectId )
		{
			using( var context = GetDataContext() )
			{
				return GetServiceEventTimestamp( context, nModuleServiceID, strObjectId );
			}
		}

		public static DateTime? GetServiceEventTimestamp(MMEADataContext context, int nModuleServiceID, string strObjectId )
		{
			var dt = (from a in context.ModuleServiceEvents where a.ModuleServiceID == nModuleServiceID && a.ObjectID == strObjectId select a.ExternalTimestamp).FirstOrDefault();

			// ExternalTimestamp projects to a non-nullable DateTime, so a missing row yields
			// DateTime.MinValue; both a missing row and a stored MinValue come back as null.
			if( dt == default( DateTime ) )
			{
				return null;
			}

			return dt;
		}

		public static ModuleServiceEventInfo GetServiceEvent( int nModuleServiceID, string strObjectId )
		{
			using( var context = GetDataContext() )
			{
				return GetServiceEvent( context, nModuleServiceID, strObjectId );
			}
		}

		public static ModuleServiceEventInfo GetServiceEvent(MMEADataContext context, int nModuleServiceID, string strObjectId )
		{
			var res = (from a in context.ModuleServiceEvents where a.ModuleServiceID == nModuleServiceID && a.ObjectID == strObjectId select a).FirstOrDefault();

			if( res == null )
			{
				return null;
			}

			return new ModuleServiceEventInfo
			{
				ID = res.ID,
				ModuleServiceID = res.ModuleServiceID,
				ObjectID = res.ObjectID,
				State = res.State,
				ExternalTimestamp = res.ExternalTimestamp,
				ServiceTimestamp = res.ServiceTimestamp
			};
		}

		public static void DeleteServiceEvent( int nModuleServiceID, string strObjectId )
		{
			using( var context = GetDataContext() )
			{
				DeleteServiceEvent( context, nModuleServiceID, strObjectId );
			}
		}

		public static void DeleteServiceEvent( MMEADataContext context, int nModuleServiceID, string strObjectId )
		{
			var a = (from x in context.ModuleServiceEvents where x.ModuleServiceID == nModuleServiceID && x.ObjectID == strObjectId select x).FirstOrDefault();
			if( a != null )
			{
				context.ModuleServiceEvents.DeleteOnSubmit( a );
				// The delete is submitted at once, so the overload that takes a context also
				// commits any other pending changes on that context.
				context.SubmitChanges();
			}
		}

		/// <summary>
		///		Deletes all service events with the specified  state and which service timestamp is lower than or equal to the specified service timestamp.
		/// </summary>
		/// <param name="nModuleServiceID"></param>
		/// <param name="nState"></param>
		/// <param name="dtServiceTimeOlderThanUtc"></param>
		/// <returns>The number of deleted service events</returns>
		public static int DeleteServiceEventsWithState( int nModuleServiceID, byte nState, DateTime dtServiceTimeOlderThanUtc )
		{
			using( var context = GetDataContext() )
			{
				return DeleteServiceEventsWithState( context, nModuleServiceID, nState, dtServiceTimeOlderThanUtc );
			}
		}

		/// <summary>
		///		Deletes all service events with the specified  state and which service timestamp is lower than or equal to the specified service timestamp.
		/// </summary>
		/// <param name="nModuleServiceID"></param>
		/// <param name="nState"></param>
		/// <param name="dtServiceTimeOlderThanUtc"></param>
		/// <returns>The number of deleted service events</returns>
		public static int DeleteServiceEventsWithState( MMEADataContext context, int nModuleServiceID, byte nState, DateTime dtServiceTimeOlderThanUtc )
		{
			// The rows are loaded into memory first because LINQ to SQL deletes rows one by one;
			// the list also supplies the count that is returned. An empty match still calls
			// SubmitChanges and returns 0.
			var events = (from x in context.ModuleServiceEvents
						  where x.ModuleServiceID == nModuleServiceID && x.State == nState &&
							  x.ServiceTimestamp <= dtServiceTimeOlderThanUtc
						  select x).ToList();
			foreach( var serviceEvent in events )
			{
				context.ModuleServiceEvents.DeleteOnSubmit( serviceEvent );
			}

			context.SubmitChanges();

			return events.Count;
		}

		public static ModuleServiceEvent UpdateServiceEvent( int nModuleServiceID, string strObjectId, byte nState, DateTime dtExternalTimestampUtc, DateTime dtServiceTimestampUtc )
		{
			using( var context = GetDataContext() )
			{
				return UpdateServiceEvent( context, nModuleServiceID, strObjectId, nState, dtExternalTimestampUtc, dtServiceTimestampUtc );
			}
		}

		public static ModuleServiceEvent UpdateServiceEvent(MMEADataContext context, int nModuleServiceID, string strObjectId, byte nState, DateTime dtExternalTimestampUtc, DateTime dtServiceTimestampUtc )
		{
			// Only the first matching row is changed; when no event exists nothing is inserted and
			// null is returned, so callers must insert it themselves.
			var a = (from x in context.ModuleServiceEvents where x.ModuleServiceID == nModuleServiceID && x.ObjectID == strObjectId select x).FirstOrDefault();
			if( a != null )
			{
				a.State = nState;
				a.ExternalTimestamp = dtExternalTimestampUtc;
				a.ServiceTimestamp = dtServiceTimestampUtc;
				context.SubmitChanges();
			}

			return a;
		}

		public static ModuleServiceEvent InsertServiceEvent( int nModuleServiceID, string strObjectId, byte nState, DateTime dtExternalTimestampUtc, DateTime dtServiceTimestampUtc )
		{
			using( var context = GetDataContext() )
			{
				return InsertServiceEvent( context, nModuleServiceID, strObjectId, nState, dtExternalTimestampUtc, dtServiceTimestampUtc );
			}
		}

		public static ModuleServiceEvent InsertServiceEvent(MMEADataContext context, int nModuleServiceID, string strObjectId, byte nState, DateTime dtExternalTimestampUtc, DateTime dtServiceTimestampUtc )
		{
			// No existence check is made, so calling this for an ObjectID that is already stored
			// adds another row unless the database rejects it.
			var serviceEvent = new ModuleServiceEvent
			{
				ModuleServiceID = nModuleServiceID,
				ObjectID = strObjectId,
				State = nState,
				ExternalTimestamp = dtExternalTimestampUtc,
				ServiceTimestamp = dtServiceTimestampUtc,
				Options = 0
			};
			context.ModuleServiceEvents.InsertOnSubmit( serviceEvent );
			context.SubmitChanges();

			return serviceEvent;
		}

		#endregion

		#region Module Service CRUD

		public static int GetModuleServiceID(MMEADataContext context, int nModuleID, string strServiceIDGuid )
		{
			int nModuleServiceID = (from c in context.ModuleServices where c.ModuleID == nModuleID && c.ServiceID == strServiceIDGuid select c.ID).FirstOrDefault();

			// FirstOrDefault returns 0 when no row matches, so any non-positive ID means the pair
			// is not stored yet and a row is created here. A lookup therefore never fails for a
			// new module and GUID pair; it inserts and returns the new ID.
			if( nModuleServiceID <= 0 )
			{
				//service ID is NEW
				var moduleService = new ModuleService
				{
					ModuleID = nModuleID,
					ServiceID = strServiceIDGuid,
					Options = 0
				};
				context.ModuleServices.InsertOnSubmit( moduleService );
				context.SubmitChanges();
				// The ID is assigned by the database and is only available after SubmitChanges has
				// written the row.
				nModuleServiceID = moduleService.ID;
			}

			return nModuleServiceID;
		}

		public static int GetModuleServiceID( int nModuleID, string strServiceIDGuid )
		{
			using( var context = GetDataContext() )
			{
				return GetModuleServiceID( context, nModuleID, strServiceIDGuid );
			}
		}

		/// <summary>
		/// Retrieves the ModuleServiceID for the specified module name and service name.
		/// </summary>
		/// <param name="strModuleName"></param>
		/// <param name="strServiceName"></param>
		/// <returns>ModuleServiceID if a service with the specified name exists, otherwise NULL.</returns>
		public static int? GetModuleServiceIDByConfigName( string strModuleName, string strServiceName )
		{
			using( var context = GetDataContext() )
			{
				// The configuration item and the service are joined by service GUID and module, so
				// only a service row of the named module is returned.
				var moduleService =
					(from mci in context.ModuleConfigurationItems
					 join ms in context.ModuleServices on mci.ServiceID equals ms.ServiceID
					 where ms.ModuleID == mci.ModuleID && mci.Module.ModuleName == strModuleName && mci.Name == strServiceName
					 select ms).FirstOrDefault();

				// Null means no configuration item with this module and service name was joined to
				// a stored service.
				return moduleService?.ID;
			}
		}

		/// <summary>
		/// Retrieves the ModuleServiceID for the module having the specified name or alias and service GUID.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="strModuleName"></param>
		/// <param name="strServiceIDGuid"></param>
		/// <returns>ModuleServiceID if module exists, otherwise 0.</returns>
		/// <exception cref="ArgumentException"></exception>
		public static int GetModuleServiceID(MMEADataContext context, string strModuleName, string strServiceIDGuid )
		{
			// The GUID text is compared to the lower-case, hyphenated form of an empty Guid; any
			// other spelling of an empty value passes this check.
			if( string.IsNullOrEmpty( strServiceIDGuid ) || strServiceIDGuid.Equals( Guid.Empty.ToString() ) )
				throw new ArgumentException( "The strServiceIDGuid may not be empty." );

			var moduleId = (from m in context.Modules where m.ModuleName == strModuleName select m.ID).FirstOrDefault();
			// A zero module ID means no module with that name matched; returning 0 here keeps this
			// overload from creating a service row for an unknown module.
			if( moduleId == 0 )
			{
				return 0;
			}

			return GetModuleServiceID( context, moduleId, strServiceIDGuid );
		}

		public static ModuleServiceInfo GetModuleServiceInfo(Guid serviceId)
		{
			using( var context = GetDataContext() )
			{
				return ( from moduleService in context.ModuleServices
									  where moduleService.ServiceID==serviceId.ToString()
									  select moduleService.ToModuleServiceInfo() ).FirstOrDefault();
			}
		}

		/// <summary>
		/// Gets ModuleServe with specific modudle id.
		/// </summary>
		/// <param name="moduleId"></param>
		/// <returns></returns>
		public static List<ModuleServiceInfo> GetModuleServiceInfos(int moduleId)
		{
			using (var context = GetDataContext())
			{
				var moduleServices = context.ModuleServices.Where( moduleService => moduleService.ModuleID == moduleId );

				// The tenant IDs of each service are read through TenantEntities rows whose entity
				// type is ModuleService and whose entity ID is the service ID.
				return ( from moduleService in moduleServices
							select moduleService.ToModuleServiceInfo(
							( from tenantEntity in context.TenantEntities
							  where tenantEntity.EntityID == moduleService.ID
							  && tenantEntity.EntityType == (int)EntityTypes.ModuleService
							  select tenantEntity.TenantID ) ) ).ToList();
			}
		}

		/// <summary>
		/// Gets visible ModuleServices for the user.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="isGSA"></param>
		/// <param name="tenantIds">For GSA user. </param>
		/// <returns></returns>
		public static List<ModuleServiceInfo> GetModuleServiceInfos( int userId, bool isGSA, int[] tenantIds )
		{
			using( var context = GetDataContext() )
			{
				IQueryable<ModuleService> moduleServices;

				// A non-GSA user sees only services that share a tenant with the user; a GSA user
				// starts from all services.
				if( !isGSA )
				{
					// Tenant Specific Services
					moduleServices = from ms in context.ModuleServices
									 join te in context.fn_GetEntityIdsOfSameTenant( userId,
										(int)EntityTypes.User, (int)EntityTypes.ModuleService )
										on ms.ID equals te.EntityID
									 select ms;
				}
				else
				{
					moduleServices = context.ModuleServices;
				}

				// A tenant filter is applied on top of either branch, so a non-GSA user passing
				// tenantIds sees only the intersection. Null means no filter, while an empty array
				// matches no service.
				if( tenantIds != null)
				{
					moduleServices = from ms in moduleServices
									join teId in TenantDataManager.QueryEntityIdsOfTenants(context, EntityTypes.ModuleService, tenantIds )
									on ms.ID equals teId
									select ms;
				}

				var res = from ms in moduleServices
						  select ms.ToModuleServiceInfo();
				return res.ToList();
			}
		}

		/// <summary>
		/// Gets all ModuleServices enabled in the same type of configuration item.
		/// </summary>
		/// <returns></returns>
		public static List<ModuleServiceDetails> GetModuleServicesDetailsByConfigItems()
		{
			// Passing null for both filters lists services from all configuration items.
			return GetModuleServicesDetailsByConfigItems( null, null );
		}

		/// <summary>
		/// The services enabled in configuration items of the configuration type and active flag;
		/// a null type or flag filters nothing. Each entry carries the tenant IDs of its service.
		/// </summary>
		public static List<ModuleServiceDetails> GetModuleServicesDetailsByConfigItems( ConfigurationTypes? configType, bool? bActive )
		{
			using( var context = GetDataContext() )
			{
				// The filters are added only when given: LINQ to SQL evaluates a null filter's
				// .Value while translating "filter == null || ... filter.Value" and throws.
				IQueryable<ModuleConfigurationItem> items = context.ModuleConfigurationItems;
				if( configType != null )
				{
					int nConfigType = (int)configType.Value;
					items = items.Where( mci => mci.Module.ConfigurationType == nConfigType );
				}
				if( bActive != null )
				{
					bool bIsActive = bActive.Value;
					items = items.Where( mci => mci.IsActive == bIsActive );
				}
				var res = from mci in items
						  join ms in context.ModuleServices on mci.ServiceID equals ms.ServiceID
						  where mci.ModuleID == ms.ModuleID
						  select mci.ToModuleServiceDetails( ms,
							from tenantEntity in context.TenantEntities
							where tenantEntity.EntityID == ms.ID
							&& tenantEntity.EntityType == (int)EntityTypes.ModuleService
							select tenantEntity.TenantID );
				return res.ToList();
			}
		}

		/// <summary>
		/// The service of one configuration item, with its tenants; null when there is none.
		/// </summary>
		public static ModuleServiceDetails GetModuleServiceDetailsByConfigItem( int nConfigItemId )
		{
			return GetModuleServiceDetailsByConfigItem( mci => mci.ID == nConfigItemId );
		}

		/// <summary>
		/// As above, for the configuration item of the module's service.
		/// </summary>
		public static ModuleServiceDetails GetModuleServiceDetailsByConfigItem( int nModuleId, Guid serviceId )
		{
			string strServiceId = serviceId.ToString();
			return GetModuleServiceDetailsByConfigItem( mci => mci.ModuleID == nModuleId && mci.ServiceID == strServiceId );
		}

		private static ModuleServiceDetails GetModuleServiceDetailsByConfigItem( System.Linq.Expressions.Expression<Func<ModuleConfigurationItem, bool>> predicate )
		{
			using( var context = GetDataContext() )
			{
				var res = from mci in context.ModuleConfigurationItems.Where( predicate )
						  join ms in context.ModuleServices on mci.ServiceID equals ms.ServiceID
						  where mci.ModuleID == ms.ModuleID
						  select mci.ToModuleServiceDetails( ms,
							from tenantEntity in context.TenantEntities
							where tenantEntity.EntityID == ms.ID
							&& tenantEntity.EntityType == (int)EntityTypes.ModuleService
							select tenantEntity.TenantID );
				return res.FirstOrDefault();
			}
		}

		public static int GetModuleID( string strServiceIDGuid )
		{
			using( var context = GetDataContext() )
			{
				// Returns 0 when no service has this GUID; when several modules share the GUID,
				// the module of the first row found is returned.
				return (from c in context.ModuleServices where c.ServiceID == strServiceIDGuid select c.ModuleID).FirstOrDefault();
			}
		}

		/// <summary>
		/// Gets service name by service ID. Assumes that no more than 1 module has this service enabled.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static string GetModuleServiceName( int id )
		{
			using( var context = GetDataContext() )
			{
				return (from ms in context.ModuleServices
						join ci in context.ModuleConfigurationItems on ms.ServiceID equals ci.ServiceID
						where ms.ModuleID == ci.ModuleID && ms.ID == id
						select ci.Name).FirstOrDefault();
			}
		}

		#endregion

		#region Module Service Property CRUD

		public static string GetModuleServiceProperty(int nModuleServiceID, string strPropertyName)
		{
			using (var context = GetDataContext())
			{
				return GetModuleServiceProperty(context, nModuleServiceID, strPropertyName);
			}
		}

		public static string GetModuleServiceProperty(MMEADataContext context, int nModuleServiceID, string strPropertyName)
		{
			return
				(from c in context.ModuleServiceProperties where c.ModuleServiceID == nModuleServiceID && c.Name == strPropertyName select c.Value).FirstOrDefault();
		}

		/// <summary>
		/// Gets a DateTime property of a module service. The value is parsed with the invariant culture and assumed to be UTC.
		/// </summary>
		/// <param name="nModuleServiceID"></param>
		/// <param name="strName"></param>
		/// <returns></returns>
		public static DateTime? GetModuleServicePropertyDateTime(int nModuleServiceID, string strName)
		{
			var strValue = GetModuleServiceProperty( nModuleServiceID, strName );
			// A missing property and an unparsable value both give null, so callers cannot tell
			// the two apart.
			if( strValue == null )
			{
				return null;
			}

			DateTime dt;
			// AssumeUniversal treats a value with no zone as UTC; without AdjustToUniversal the
			// result comes back converted to local time.
			if( DateTime.TryParse( strValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out dt ) )
			{
				return dt;
			}

			return null;
		}

		/// <summary>
		/// Sets a DateTime property of a module service. The value is stored as UTC in the format "yyyy-MM-dd HH:mm:ss".
		/// </summary>
		/// <param name="nModuleServiceID"></param>
		/// <param name="strName"></param>
		/// <param name="dtValue"></param>
		public static void SetModuleServiceProperty(int nModuleServiceID, string strName, DateTime dtValue)
		{
			// Seconds are the finest unit kept. For example, 2024-03-05 14:07:09.750 UTC is stored
			// as "2024-03-05 14:07:09" and reads back 750 ms earlier. A DateTime of unspecified
			// kind is treated as local time by ToUniversalTime.
			SetModuleServiceProperty( nModuleServiceID, strName, dtValue.ToUniversalTime().ToString( "yyyy-MM-dd HH:mm:ss" ) );
		}

		public static void SetModuleServiceProperty(int nModuleServiceID, string strName, string strValue)
		{
			using( var context = GetDataContext() )
			{
				// Read and write are separate steps, so two callers setting a new name at the same
				// time can both insert unless the database rejects a duplicate.
				var prop = ( from c in context.ModuleServiceProperties where c.ModuleServiceID == nModuleServiceID && c.Name == strName select c ).FirstOrDefault();

				if( prop == null )
				{
					prop = new ModuleServiceProperty
					{
						ModuleServiceID = nModuleServiceID,
						Name = strName,
						Value = strValue,
						Options = 0
					};
					context.ModuleServiceProperties.InsertOnSubmit( prop );
				}
				else
				{
					prop.Value = strValue;
				}

				context.SubmitChanges();
			}
		}

		#endregion

		#region Module Service Relation CRUD

		/// <summary>
		/// Gets all module service relations of one module service.
		/// </summary>
		/// <param name="moduleServiceID"></param>
		/// <param name="relationType">If null, no filtering is performed on the relation type.</param>
		/// <param name="byRelated">If <c>true</c>, the moduleServiceID parameter refers to the related service. Otherwise, the moduleServiceID parameter refers to the 'host service'.</param>
		/// <returns></returns>
		public static List<ModuleServiceRelationInfo> GetModuleServiceRelationInfos(int moduleServiceID, ModuleServiceRelationTypes? relationType = null, bool byRelated = false)
		{
			using (var context = GetDataContext())
			{
				var relations = from r in context.ModuleServiceRelations
								join ms in context.ModuleServices
									on r.ModuleServiceID equals ms.ID
								join rms in context.ModuleServices
									on r.RelatedModuleServiceID equals rms.ID
								select new { r.RelationType, ms, rms };

				// byRelated chooses which side of the relation the given ID is matched against;
				// the result always keeps the host service first and the related service second.
				relations = byRelated
					? relations.Where( r => r.rms.ID == moduleServiceID )
					: relations.Where( r => r.ms.ID == moduleServiceID );

				if( relationType != null )
				{
					// The enum is cast to int because the relation type column holds its numeric
					// value.
					relations = relations.Where(r => r.RelationType == (int)relationType.Value);
				}

				var res = from r in relations
						  select r.ms.ToModuleServiceRelationInfo( r.rms, r.RelationType );

				return res.ToList();
			}
		}

		#endregion
	}
}
