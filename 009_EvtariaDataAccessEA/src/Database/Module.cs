/*
 * A LINQ to SQL entity for one row of dbo.Modules that is also a WCF data contract. Each scalar
 * property raises PropertyChanging before and PropertyChanged after a real change, so a
 * DataContext can track edits. Six EntitySet associations hold child rows whose ModuleID equals
 * this ID, and their attach/detach callbacks keep each child's Module reference pointing at the
 * owning set. Initialize builds those sets, both in the constructor and again before
 * deserialization. While serializing, a flag makes each association getter return null for a set
 * that has not been loaded or assigned, and EmitDefaultValue=false then leaves it out of the
 * output.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Runtime.Serialization;
using Evtaria.Modules;
using Evtaria.Common.Conversion;

namespace Evtaria.DataAccess.EA.Database {
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Modules")]
    [DataContract]
	public class Module : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// One shared args object with an empty property name, used for every PropertyChanging
		/// event on every instance, so PropertyChanging listeners are never told which property is
		/// about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _QueueName;
		
		private string _ModuleName;
		
		private string _MediaTypes;
		
		private string _MinVersion;
		
		private System.Nullable<int> _Options;
		
		private bool _QueueServerSide;

		private string _Icon;

		private string _DisplayName;

		private System.Nullable<int> _ConfigurationType;

		private System.Nullable<int> _ConfigOrder;

		private int _ConfigurationUpdateInterval;

		private int _ConfigurationUpdateMode;

		private string _Description;

		private string _DescriptionLong;

		private int _Status;

        private string _Tags;

        private System.Data.Linq.EntitySet<RemoteActionDefinition> _RemoteActionDefinitions;
		
		private EntitySet<ModuleWCFEndpoint> _ModuleWCFEndpoints;
		
		private EntitySet<ModuleConfiguration> _ModuleConfigurations;
		
		private EntitySet<ModuleConfigurationItem> _ModuleConfigurationItems;
		
		private EntitySet<ModuleConfigurationUpdate> _ModuleConfigurationUpdates;
		
		private EntitySet<ModuleService> _ModuleServices;

        /// <summary>
        /// Set only between OnSerializing and OnSerialized, and read only by the association
        /// getters, which return null for unloaded sets while it is true.
        /// </summary>
        private bool serializing;

        /// <summary>
        /// Enum view of the ConfigurationUpdateMode column; it has no column or DataMember
        /// attribute, so it is neither mapped nor serialized on its own and stores its value only
        /// through the int property.
        /// </summary>
        public Evtaria.Modules.ConfigurationUpdateModes ModuleConfigurationUpdateMode
        {
            get
            {
                // Off is passed as the fallback for a stored number that ParseToEnum cannot
                // turn into the enum.
                return EnumHelper.ParseToEnum<Evtaria.Modules.ConfigurationUpdateModes>(this.ConfigurationUpdateMode, Evtaria.Modules.ConfigurationUpdateModes.Off);
            }
            set
            {
                // Goes through the int property's setter, so change events are raised with the
                // name "ConfigurationUpdateMode", not this property's name, and nothing is raised
                // if the cast value equals the stored int.
                this.ConfigurationUpdateMode = (int)value;
            }
        }

        /// <summary>
        /// Initialize must run before any association property is touched, because the EntitySet
        /// fields are null until it does.
        /// </summary>
        public Module()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Identity key filled by the database: AutoSync.OnInsert copies the generated value back
		/// into _ID after the row is inserted, and every association below matches children on
		/// ModuleID equal to this value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=global::System.Data.Linq.Mapping.AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        [DataMember(Order = 1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Assigning the value already held raises no events, so the entity is not reported
				// as changed when nothing changed.
				if ((this._ID != value))
				{
                    // Raised before the field is overwritten so a change tracker listening to
                    // PropertyChanging still sees the old value.
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_QueueName", DbType="NVarChar(50)")]
        [DataMember(Order = 2)]
		public string QueueName
		{
			get
			{
				return this._QueueName;
			}
			set
			{
				if ((this._QueueName != value))
				{
                    this.SendPropertyChanging();
                    this._QueueName = value;
                    this.SendPropertyChanged("QueueName");
				}
			}
		}
		
		/// <summary>
		/// Mapped as NOT NULL with CanBeNull=false, but the setter itself accepts null; the mapping
		/// is what declares the column non-nullable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        [DataMember(Order = 3)]
		public string ModuleName
		{
			get
			{
				return this._ModuleName;
			}
			set
			{
				if ((this._ModuleName != value))
				{
                    this.SendPropertyChanging();
                    this._ModuleName = value;
                    this.SendPropertyChanged("ModuleName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaTypes", DbType="NVarChar(50)")]
        [DataMember(Order = 4)]
		public string MediaTypes
		{
			get
			{
				return this._MediaTypes;
			}
			set
			{
				if ((this._MediaTypes != value))
				{
                    this.SendPropertyChanging();
                    this._MediaTypes = value;
                    this.SendPropertyChanged("MediaTypes");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MinVersion", DbType="NVarChar(50)")]
        [DataMember(Order = 5)]
		public string MinVersion
		{
			get
			{
				return this._MinVersion;
			}
			set
			{
				if ((this._MinVersion != value))
				{
                    this.SendPropertyChanging();
                    this._MinVersion = value;
                    this.SendPropertyChanged("MinVersion");
				}
			}
		}
		
		/// <summary>
		/// Nullable comparison is lifted, so null and 0 count as different: moving from null to 0
		/// raises both events, while null to null raises none.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
        [DataMember(Order = 6)]
		public System.Nullable<int> Options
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
		/// Non-nullable bool for a Bit NOT NULL column; a new Module starts as false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_QueueServerSide", DbType="Bit NOT NULL")]
        [DataMember(Order = 7)]
		public bool QueueServerSide
		{
			get
			{
				return this._QueueServerSide;
			}
			set
			{
				if ((this._QueueServerSide != value))
				{
                    this.SendPropertyChanging();
                    this._QueueServerSide = value;
                    this.SendPropertyChanged("QueueServerSide");
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Icon", DbType="NVarChar(50)")]
        [DataMember(Order = 8)]
		public string Icon
		{
			get
			{
				return this._Icon;
			}
			set
			{
				if ((this._Icon != value))
				{
                    this.SendPropertyChanging();
                    this._Icon = value;
                    this.SendPropertyChanged("Icon");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NVarChar(100)")]
        [DataMember(Order = 9)]
		public string DisplayName
		{
			get
			{
				return this._DisplayName;
			}
			set
			{
				if ((this._DisplayName != value))
				{
                    this.SendPropertyChanging();
                    this._DisplayName = value;
                    this.SendPropertyChanged("DisplayName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfigurationType", DbType="Int")]
        [DataMember(Order = 10)]
		public System.Nullable<int> ConfigurationType
		{
			get
			{
				return this._ConfigurationType;
			}
			set
			{
				if ((this._ConfigurationType != value))
				{
                    this.SendPropertyChanging();
                    this._ConfigurationType = value;
                    this.SendPropertyChanged("ConfigurationType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfigOrder", DbType="Int")]
        [DataMember(Order = 11)]
		public System.Nullable<int> ConfigOrder
		{
			get
			{
				return this._ConfigOrder;
			}
			set
			{
				if ((this._ConfigOrder != value))
				{
                    this.SendPropertyChanging();
                    this._ConfigOrder = value;
                    this.SendPropertyChanged("ConfigOrder");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfigurationUpdateInterval", DbType="Int NOT NULL")]
        [DataMember(Order = 12)]
		public int ConfigurationUpdateInterval
		{
			get
			{
				return this._ConfigurationUpdateInterval;
			}
			set
			{
				if ((this._ConfigurationUpdateInterval != value))
				{
                    this.SendPropertyChanging();
                    this._ConfigurationUpdateInterval = value;
                    this.SendPropertyChanged("ConfigurationUpdateInterval");
				}
			}
		}
		
		/// <summary>
		/// Raw stored number; any int can be set here, including ones that are not
		/// ConfigurationUpdateModes members, and the enum wrapper above then returns Off for them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfigurationUpdateMode", DbType="Int NOT NULL")]
        [DataMember(Order = 13)]
		public int ConfigurationUpdateMode
		{
			get
			{
				return this._ConfigurationUpdateMode;
			}
			set
			{
				if ((this._ConfigurationUpdateMode != value))
				{
                    this.SendPropertyChanging();
                    this._ConfigurationUpdateMode = value;
                    this.SendPropertyChanged("ConfigurationUpdateMode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
        [DataMember(Order = 14)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DescriptionLong", DbType="NVarChar(255)")]
        [DataMember(Order = 15)]
		public string DescriptionLong
		{
			get
			{
				return this._DescriptionLong;
			}
			set
			{
				if ((this._DescriptionLong != value))
				{
                    this.SendPropertyChanging();
                    this._DescriptionLong = value;
                    this.SendPropertyChanged("DescriptionLong");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Status", DbType="Int NOT NULL")]
        [DataMember(Order = 16)]
		public int Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
                    this.SendPropertyChanging();
                    this._Status = value;
                    this.SendPropertyChanged("Status");
				}
			}
		}
		
        /// <summary>
        /// NVarChar(MAX), the only unbounded text column here; the other string columns are capped
        /// at 50, 100 or 255 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tags", DbType="NVarChar(MAX)")]
        [DataMember(Order = 17)]
        public string Tags
        {
            get
            {
                return this._Tags;
            }
            set
            {
                if ((this._Tags != value))
                {
                    this.SendPropertyChanging();
                    this._Tags = value;
                    this.SendPropertyChanged("Tags");
                }
            }
        }

        /// <summary>
        /// Children are RemoteActionDefinition rows whose ModuleID equals this ID; with
        /// EmitDefaultValue=false a null from the getter leaves the member out of the serialized
        /// output.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_RemoteActionDefinition", Storage="_RemoteActionDefinitions", ThisKey="ID", OtherKey="ModuleID")]
        [DataMember(Order = 18, EmitDefaultValue = false)]
        public EntitySet<RemoteActionDefinition> RemoteActionDefinitions
        {
            get
            {
                // During serialization an unloaded set is reported as null, so the serializer
                // skips it instead of enumerating it, which for a deferred EntitySet would trigger
                // a database load; outside serialization the set itself is always returned.
                if (serializing && !this._RemoteActionDefinitions.HasLoadedOrAssignedValues)
                    return null;

                return this._RemoteActionDefinitions;
            }
            set
            {
                // The field is never replaced: Assign loads the given entities into the set built
                // in Initialize, so the attach/detach callbacks stay wired to this instance.
                this._RemoteActionDefinitions.Assign(value);
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleWCFEndpoint", Storage="_ModuleWCFEndpoints", ThisKey="ID", OtherKey="ModuleID")]
        [DataMember(Order = 19, EmitDefaultValue = false)]
        public EntitySet<ModuleWCFEndpoint> ModuleWCFEndpoints
		{
			get
			{
                // Same serialization rule as RemoteActionDefinitions: null for an unloaded set
                // while the serializing flag is set.
                if (serializing && !this._ModuleWCFEndpoints.HasLoadedOrAssignedValues)
                    return null;

                return this._ModuleWCFEndpoints;
			}
			set
			{
				// Keeps the existing set and its callbacks, filling it from the given value.
				this._ModuleWCFEndpoints.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleConfiguration", Storage="_ModuleConfigurations", ThisKey="ID", OtherKey="ModuleID")]
        [DataMember(Order = 20, EmitDefaultValue = false)]
        public EntitySet<ModuleConfiguration> ModuleConfigurations
		{
			get
			{
                // Returns null only while serializing and only if nothing was loaded or assigned.
                if (serializing && !this._ModuleConfigurations.HasLoadedOrAssignedValues)
                    return null;

                return this._ModuleConfigurations;
			}
			set
			{
				this._ModuleConfigurations.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleConfigurationItem", Storage="_ModuleConfigurationItems", ThisKey="ID", OtherKey="ModuleID")]
        [DataMember(Order = 21, EmitDefaultValue = false)]
        public EntitySet<ModuleConfigurationItem> ModuleConfigurationItems
		{
			get
			{
                // Same null-while-serializing rule as the other associations.
                if (serializing && !this._ModuleConfigurationItems.HasLoadedOrAssignedValues)
                    return null;

                return this._ModuleConfigurationItems;
			}
			set
			{
				this._ModuleConfigurationItems.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleConfigurationUpdate", Storage="_ModuleConfigurationUpdates", ThisKey="ID", OtherKey="ModuleID")]
        [DataMember(Order = 22, EmitDefaultValue = false)]
        public EntitySet<ModuleConfigurationUpdate> ModuleConfigurationUpdates
		{
			get
			{
                // Same null-while-serializing rule as the other associations.
                if (serializing && !this._ModuleConfigurationUpdates.HasLoadedOrAssignedValues)
                    return null;

                return this._ModuleConfigurationUpdates;
			}
			set
			{
				this._ModuleConfigurationUpdates.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Module_ModuleService", Storage="_ModuleServices", ThisKey="ID", OtherKey="ModuleID")]
        [DataMember(Order = 23, EmitDefaultValue = false)]
        public EntitySet<ModuleService> ModuleServices
		{
			get
			{
                // Same null-while-serializing rule; after OnSerialized clears the flag, the set is
                // returned again.
                if (serializing && !this._ModuleServices.HasLoadedOrAssignedValues)
                    return null;

                return this._ModuleServices;
			}
			set
			{
				this._ModuleServices.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual so a subclass can change notification; passes the shared empty-name args, not a
		/// property name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike SendPropertyChanging, builds a new args object per call carrying the property's
		/// name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by the EntitySet when an entity is added: this module first raises
		/// PropertyChanging, then becomes the child's Module, so the child's side of the ModuleID
		/// link points back here.
		/// </summary>
		private void attach_RemoteActionDefinitions(RemoteActionDefinition entity)
		{
            this.SendPropertyChanging();
			entity.Module = this;
		}
		
		/// <summary>
		/// Called when an entity is removed from the set: the child's Module is set to null after
		/// this module raises PropertyChanging.
		/// </summary>
		private void detach_RemoteActionDefinitions(RemoteActionDefinition entity)
		{
            this.SendPropertyChanging();
			entity.Module = null;
		}
		
		/// <summary>
		/// Same pattern as the RemoteActionDefinition callbacks, for endpoints.
		/// </summary>
		private void attach_ModuleWCFEndpoints(ModuleWCFEndpoint entity)
		{
			this.SendPropertyChanging();
			entity.Module = this;
		}
		
		private void detach_ModuleWCFEndpoints(ModuleWCFEndpoint entity)
		{
			this.SendPropertyChanging();
			entity.Module = null;
		}
		
		private void attach_ModuleConfigurations(ModuleConfiguration entity)
		{
			this.SendPropertyChanging();
			entity.Module = this;
		}
		
		private void detach_ModuleConfigurations(ModuleConfiguration entity)
		{
			this.SendPropertyChanging();
			entity.Module = null;
		}
		
		/// <summary>
		/// Same attach pattern, for configuration items.
		/// </summary>
		private void attach_ModuleConfigurationItems(ModuleConfigurationItem entity)
		{
			this.SendPropertyChanging();
			entity.Module = this;
		}
		
		private void detach_ModuleConfigurationItems(ModuleConfigurationItem entity)
		{
			this.SendPropertyChanging();
			entity.Module = null;
		}
		
		private void attach_ModuleConfigurationUpdates(ModuleConfigurationUpdate entity)
		{
			this.SendPropertyChanging();
			entity.Module = this;
		}
		
		private void detach_ModuleConfigurationUpdates(ModuleConfigurationUpdate entity)
		{
			this.SendPropertyChanging();
			entity.Module = null;
		}
		
		/// <summary>
		/// Same attach pattern, for services.
		/// </summary>
		private void attach_ModuleServices(ModuleService entity)
		{
			this.SendPropertyChanging();
			entity.Module = this;
		}
		
		private void detach_ModuleServices(ModuleService entity)
		{
			this.SendPropertyChanging();
			entity.Module = null;
		}

        /// <summary>
        /// Builds all six EntitySets with their attach/detach callbacks; calling it again replaces
        /// the existing sets, discarding whatever they held.
        /// </summary>
        private void Initialize()
        {
            // Each EntitySet takes the add callback first and the remove callback second; swapping
            // them would clear Module on add.
            this._RemoteActionDefinitions = new EntitySet<RemoteActionDefinition>(new Action<RemoteActionDefinition>(this.attach_RemoteActionDefinitions), new Action<RemoteActionDefinition>(this.detach_RemoteActionDefinitions));
            this._ModuleWCFEndpoints = new EntitySet<ModuleWCFEndpoint>(new Action<ModuleWCFEndpoint>(this.attach_ModuleWCFEndpoints), new Action<ModuleWCFEndpoint>(this.detach_ModuleWCFEndpoints));
            this._ModuleConfigurations = new EntitySet<ModuleConfiguration>(new Action<ModuleConfiguration>(this.attach_ModuleConfigurations), new Action<ModuleConfiguration>(this.detach_ModuleConfigurations));
            this._ModuleConfigurationItems = new EntitySet<ModuleConfigurationItem>(new Action<ModuleConfigurationItem>(this.attach_ModuleConfigurationItems), new Action<ModuleConfigurationItem>(this.detach_ModuleConfigurationItems));
            this._ModuleConfigurationUpdates = new EntitySet<ModuleConfigurationUpdate>(new Action<ModuleConfigurationUpdate>(this.attach_ModuleConfigurationUpdates), new Action<ModuleConfigurationUpdate>(this.detach_ModuleConfigurationUpdates));
            this._ModuleServices = new EntitySet<ModuleService>(new Action<ModuleService>(this.attach_ModuleServices), new Action<ModuleService>(this.detach_ModuleServices));
        }

        /// <summary>
        /// DataContractSerializer creates objects without running a constructor, so this rebuilds
        /// the EntitySets before members are read; without it the association setters would call
        /// Assign on a null field.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        [OnSerializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerializing(StreamingContext context)
        {
            // From here until OnSerialized, association getters return null for sets that were
            // never loaded or assigned.
            this.serializing = true;
        }

        [OnSerialized]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnSerialized(StreamingContext context)
        {
            // Clears the flag so later ordinary access gets the EntitySet itself again, loading it
            // on demand.
            this.serializing = false;
        }
    }
}
