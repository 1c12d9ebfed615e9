/*
 * Maps dbo.ModuleServiceRelations, whose key is the pair ModuleServiceID and
 * RelatedModuleServiceID, together with a relation type and options. Two EntitySet collections of
 * ModuleService are exposed: one matched by ModuleServiceID and one by RelatedModuleServiceID,
 * both against ModuleService.ID. Adding to or removing from either set triggers an attach or
 * detach callback, which points the service's matching back reference at this relation or clears
 * it. While serialization is under way, a flag makes the getters return null for sets that were
 * never loaded. With EmitDefaultValue=false they are then left out instead of being enumerated.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Evtaria.DataAccess.EA.Database
{
	[Table(Name="dbo.ModuleServiceRelations")]
	[DataContract]
	public class ModuleServiceRelation : INotifyPropertyChanging, INotifyPropertyChanged
	{

		private int _ModuleServiceID;

		private int _RelatedModuleServiceID;

		private int _RelationType;

		private int _Options;

		private EntitySet<ModuleService> _ModuleServices;

		private EntitySet<ModuleService> _ModuleServices1;

		/// <summary>
		/// True only between OnSerializing and OnSerialized; the two collection getters read it.
		/// </summary>
		private bool serializing;

		public ModuleServiceRelation()
		{
			this.Initialize();
		}

		/// <summary>
		/// Both this column and RelatedModuleServiceID have IsPrimaryKey, so a row is identified by
		/// the pair. For example, (3, 8) and (8, 3) are different rows.
		/// </summary>
		[Column(Storage="_ModuleServiceID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[DataMember(Order=1)]
		public int ModuleServiceID
		{
			get
			{
				return this._ModuleServiceID;
			}
			set
			{
				if ((this._ModuleServiceID != value))
				{
					this.SendPropertyChanging();
					this._ModuleServiceID = value;
					this.SendPropertyChanged("ModuleServiceID");
				}
			}
		}

		[Column(Storage="_RelatedModuleServiceID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[DataMember(Order=2)]
		public int RelatedModuleServiceID
		{
			get
			{
				return this._RelatedModuleServiceID;
			}
			set
			{
				if ((this._RelatedModuleServiceID != value))
				{
					this.SendPropertyChanging();
					this._RelatedModuleServiceID = value;
					this.SendPropertyChanged("RelatedModuleServiceID");
				}
			}
		}

		[Column(Storage="_RelationType", DbType="Int NOT NULL")]
		[DataMember(Order=3)]
		public int RelationType
		{
			get
			{
				return this._RelationType;
			}
			set
			{
				if ((this._RelationType != value))
				{
					this.SendPropertyChanging();
					this._RelationType = value;
					this.SendPropertyChanged("RelationType");
				}
			}
		}

		[Column(Storage="_Options", DbType="Int NOT NULL")]
		[DataMember(Order=4)]
		public int Options
		{
			get
			{
				return this._Options;
			}
			set
			{
				if ((this._Options != value))
				{
					this.SendPropertyChanging();
					this._Options = value;
					this.SendPropertyChanged("Options");
				}
			}
		}

		/// <summary>
		/// A ModuleService belongs to this set when its ID equals this row's ModuleServiceID.
		/// </summary>
		[Association(Name="ModuleServiceRelation_ModuleService", Storage="_ModuleServices", ThisKey="ModuleServiceID", OtherKey="ID")]
		[DataMember(Order=5, EmitDefaultValue=false)]
		public EntitySet<ModuleService> ModuleServices
		{
			get
			{
				// During serialization, an unloaded set is reported as null so the serializer
				// skips it rather than enumerating it and triggering a deferred load. Outside
				// serialization, the set itself is always returned.
				if ((this.serializing && (this._ModuleServices.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._ModuleServices;
			}
			set
			{
				// Assign replaces the set's contents with the given items, and it goes through the
				// attach and detach callbacks.
				this._ModuleServices.Assign(value);
			}
		}

		/// <summary>
		/// This set is matched through RelatedModuleServiceID rather than ModuleServiceID, and its
		/// callbacks use ModuleServiceRelation1.
		/// </summary>
		[Association(Name="ModuleServiceRelation_ModuleService1", Storage="_ModuleServices1", ThisKey="RelatedModuleServiceID", OtherKey="ID")]
		[DataMember(Order=6, EmitDefaultValue=false)]
		public EntitySet<ModuleService> ModuleServices1
		{
			get
			{
				if ((this.serializing && (this._ModuleServices1.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._ModuleServices1;
			}
			set
			{
				this._ModuleServices1.Assign(value);
			}
		}

		[OnDeserializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Needed because deserialization skips the constructor; without it both EntitySet
			// fields would be null when the members are read.
			this.Initialize();
		}

		[OnSerializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			// Set just before serialization starts, so the collection getters can hide unloaded
			// sets.
			this.serializing = true;
		}

		[OnSerialized()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			// Cleared afterwards, so normal access returns the sets again.
			this.serializing = false;
		}

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Run by _ModuleServices when an entity is added. It reports a change on this relation and
		/// sets the service's ModuleServiceRelation to point back here.
		/// </summary>
		private void attach_ModuleServices(ModuleService entity)
		{
			this.SendPropertyChanging();
			entity.ModuleServiceRelation = this;
		}

		/// <summary>
		/// Run when an entity leaves _ModuleServices; it clears the service's back reference.
		/// </summary>
		private void detach_ModuleServices(ModuleService entity)
		{
			this.SendPropertyChanging();
			entity.ModuleServiceRelation = null;
		}

		/// <summary>
		/// Counterpart for _ModuleServices1, which uses the service's ModuleServiceRelation1
		/// property.
		/// </summary>
		private void attach_ModuleServices1(ModuleService entity)
		{
			this.SendPropertyChanging();
			entity.ModuleServiceRelation1 = this;
		}

		private void detach_ModuleServices1(ModuleService entity)
		{
			this.SendPropertyChanging();
			entity.ModuleServiceRelation1 = null;
		}

		private void Initialize()
		{
			// Each set is built with its own attach and detach callbacks. This must happen before
			// the ModuleServices properties are first touched, which is why both the constructor
			// and OnDeserializing call it.
			this._ModuleServices = new EntitySet<ModuleService>(new Action<ModuleService>(this.attach_ModuleServices), new Action<ModuleService>(this.detach_ModuleServices));
			this._ModuleServices1 = new EntitySet<ModuleService>(new Action<ModuleService>(this.attach_ModuleServices1), new Action<ModuleService>(this.detach_ModuleServices1));
		}
	}

}
