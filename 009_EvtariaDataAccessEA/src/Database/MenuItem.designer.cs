#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;
	using System.ComponentModel.DataAnnotations;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MenuItems")]
	[global::System.Runtime.Serialization.DataContractAttribute]
	public class MenuItem : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		private int _ID;

		private System.Nullable<int> _EntityID;

		private System.Nullable<int> _ParentID;

		private System.Nullable<int> _MenuSectionID;

		private int _MenuDefinitionID;

		private int _MenuOrder;

		private bool _Enabled;

		private string _Icon;

		private string _Text;

		private int _Options;

		private EntitySet<MenuItem> _MenuItems;

		private EntityRef<MenuItemDefinition> _MenuItemDefinition;

		private EntityRef<MenuSection> _MenuSection;

		private EntityRef<MenuItem> _MenuItem1;

		private bool serializing;

		public MenuItem()
		{
			this.Initialize();
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntityID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
		public System.Nullable<int> EntityID
		{
			get
			{
				return this._EntityID;
			}
			set
			{
				if ((this._EntityID != value))
				{
					this.SendPropertyChanging();
					this._EntityID = value;
					this.SendPropertyChanged("EntityID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
		public System.Nullable<int> ParentID
		{
			get
			{
				return this._ParentID;
			}
			set
			{
				if ((this._ParentID != value))
				{
					if (this._MenuItem1.HasLoadedOrAssignedValue)
					{
						throw new global::System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ParentID = value;
					this.SendPropertyChanged("ParentID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MenuSectionID", DbType="Int")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
		public System.Nullable<int> MenuSectionID
		{
			get
			{
				return this._MenuSectionID;
			}
			set
			{
				if ((this._MenuSectionID != value))
				{
					if (this._MenuSection.HasLoadedOrAssignedValue)
					{
						throw new global::System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MenuSectionID = value;
					this.SendPropertyChanged("MenuSectionID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MenuDefinitionID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
		public int MenuDefinitionID
		{
			get
			{
				return this._MenuDefinitionID;
			}
			set
			{
				if ((this._MenuDefinitionID != value))
				{
					if (this._MenuItemDefinition.HasLoadedOrAssignedValue)
					{
						throw new global::System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MenuDefinitionID = value;
					this.SendPropertyChanged("MenuDefinitionID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MenuOrder", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
		public int MenuOrder
		{
			get
			{
				return this._MenuOrder;
			}
			set
			{
				if ((this._MenuOrder != value))
				{
					this.SendPropertyChanging();
					this._MenuOrder = value;
					this.SendPropertyChanged("MenuOrder");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Enabled", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
		public bool Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				if ((this._Enabled != value))
				{
					this.SendPropertyChanging();
					this._Enabled = value;
					this.SendPropertyChanged("Enabled");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Icon", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Text", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 9)]
		public string Text
		{
			get
			{
				return this._Text;
			}
			set
			{
				if ((this._Text != value))
				{
					this.SendPropertyChanging();
					this._Text = value;
					this.SendPropertyChanged("Text");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 10)]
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MenuItem_MenuItem", Storage="_MenuItems", ThisKey="ID", OtherKey="ParentID")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 11, EmitDefaultValue=false)]
		public EntitySet<MenuItem> MenuItems
		{
			get
			{
				if ((this.serializing && (this._MenuItems.HasLoadedOrAssignedValues == false)))
				{
					return null;
				}
				return this._MenuItems;
			}
			set
			{
				this._MenuItems.Assign(value);
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MenuItemDefinition_MenuItem", Storage="_MenuItemDefinition", ThisKey="MenuDefinitionID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MenuItemDefinition MenuItemDefinition
		{
			get
			{
				return this._MenuItemDefinition.Entity;
			}
			set
			{
				MenuItemDefinition previousValue = this._MenuItemDefinition.Entity;
				if (((previousValue != value) 
							|| (this._MenuItemDefinition.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MenuItemDefinition.Entity = null;
						previousValue.MenuItems.Remove(this);
					}
					this._MenuItemDefinition.Entity = value;
					if ((value != null))
					{
						value.MenuItems.Add(this);
						this._MenuDefinitionID = value.ID;
					}
					else
					{
						this._MenuDefinitionID = default(int);
					}
					this.SendPropertyChanged("MenuItemDefinition");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MenuSection_MenuItem", Storage="_MenuSection", ThisKey="MenuSectionID", OtherKey="ID", IsForeignKey=true, DeleteRule="SET NULL")]
		public MenuSection MenuSection
		{
			get
			{
				return this._MenuSection.Entity;
			}
			set
			{
				MenuSection previousValue = this._MenuSection.Entity;
				if (((previousValue != value) 
							|| (this._MenuSection.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MenuSection.Entity = null;
						previousValue.MenuItems.Remove(this);
					}
					this._MenuSection.Entity = value;
					if ((value != null))
					{
						value.MenuItems.Add(this);
						this._MenuSectionID = value.ID;
					}
					else
					{
						this._MenuSectionID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MenuSection");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MenuItem_MenuItem", Storage="_MenuItem1", ThisKey="ParentID", OtherKey="ID", IsForeignKey=true)]
		public MenuItem MenuItem1
		{
			get
			{
				return this._MenuItem1.Entity;
			}
			set
			{
				MenuItem previousValue = this._MenuItem1.Entity;
				if (((previousValue != value) 
							|| (this._MenuItem1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MenuItem1.Entity = null;
						previousValue.MenuItems.Remove(this);
					}
					this._MenuItem1.Entity = value;
					if ((value != null))
					{
						value.MenuItems.Add(this);
						this._ParentID = value.ID;
					}
					else
					{
						this._ParentID = default(Nullable<int>);
					}
					this.SendPropertyChanged("MenuItem1");
				}
			}
		}

		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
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
				this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		private void attach_MenuItems(MenuItem entity)
		{
			this.SendPropertyChanging();
			entity.MenuItem1 = this;
		}
		
		private void detach_MenuItems(MenuItem entity)
		{
			this.SendPropertyChanging();
			entity.MenuItem1 = null;
		}

		private void Initialize()
		{
			this._MenuItems = new EntitySet<MenuItem>(new Action<MenuItem>(this.attach_MenuItems), new Action<MenuItem>(this.detach_MenuItems));
			this._MenuItemDefinition = default(EntityRef<MenuItemDefinition>);
			this._MenuSection = default(EntityRef<MenuSection>);
			this._MenuItem1 = default(EntityRef<MenuItem>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		[global::System.Runtime.Serialization.OnSerializingAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnSerializing(StreamingContext context)
		{
			this.serializing = true;
		}
		
		[global::System.Runtime.Serialization.OnSerialized()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnSerialized(StreamingContext context)
		{
			this.serializing = false;
		}

		
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);

	}
}
#pragma warning restore 1591
