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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ModuleConfigurationUpdateFiles")]
	[global::System.Runtime.Serialization.DataContractAttribute]
	public class ModuleConfigurationUpdateFile : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
	{
		private int _ID;

		private int _ConfigurationUpdateID;

		private int _FileID;

		private string _ServiceID;

		private int _Options;

		private EntityRef<ModuleConfigurationUpdate> _ModuleConfigurationUpdate;

		private EntityRef<FileContent> _FileContent;

		public ModuleConfigurationUpdateFile()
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfigurationUpdateID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
		public int ConfigurationUpdateID
		{
			get
			{
				return this._ConfigurationUpdateID;
			}
			set
			{
				if ((this._ConfigurationUpdateID != value))
				{
					if (this._ModuleConfigurationUpdate.HasLoadedOrAssignedValue)
					{
						throw new global::System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ConfigurationUpdateID = value;
					this.SendPropertyChanged("ConfigurationUpdateID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
		public int FileID
		{
			get
			{
				return this._FileID;
			}
			set
			{
				if ((this._FileID != value))
				{
					if (this._FileContent.HasLoadedOrAssignedValue)
					{
						throw new global::System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FileID = value;
					this.SendPropertyChanged("FileID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
		public string ServiceID
		{
			get
			{
				return this._ServiceID;
			}
			set
			{
				if ((this._ServiceID != value))
				{
					this.SendPropertyChanging();
					this._ServiceID = value;
					this.SendPropertyChanged("ServiceID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ModuleConfigurationUpdate_ModuleConfigurationUpdateFile", Storage="_ModuleConfigurationUpdate", ThisKey="ConfigurationUpdateID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public ModuleConfigurationUpdate ModuleConfigurationUpdate
		{
			get
			{
				return this._ModuleConfigurationUpdate.Entity;
			}
			set
			{
				ModuleConfigurationUpdate previousValue = this._ModuleConfigurationUpdate.Entity;
				if (((previousValue != value) 
							|| (this._ModuleConfigurationUpdate.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ModuleConfigurationUpdate.Entity = null;
						previousValue.ModuleConfigurationUpdateFiles.Remove(this);
					}
					this._ModuleConfigurationUpdate.Entity = value;
					if ((value != null))
					{
						value.ModuleConfigurationUpdateFiles.Add(this);
						this._ConfigurationUpdateID = value.ID;
					}
					else
					{
						this._ConfigurationUpdateID = default(int);
					}
					this.SendPropertyChanged("ModuleConfigurationUpdate");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileContent_ModuleConfigurationUpdateFile", Storage="_FileContent", ThisKey="FileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public FileContent FileContent
		{
			get
			{
				return this._FileContent.Entity;
			}
			set
			{
				FileContent previousValue = this._FileContent.Entity;
				if (((previousValue != value) 
							|| (this._FileContent.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._FileContent.Entity = null;
						previousValue.ModuleConfigurationUpdateFiles.Remove(this);
					}
					this._FileContent.Entity = value;
					if ((value != null))
					{
						value.ModuleConfigurationUpdateFiles.Add(this);
						this._FileID = value.ID;
					}
					else
					{
						this._FileID = default(int);
					}
					this.SendPropertyChanged("FileContent");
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
		
		private void Initialize()
		{
			this._ModuleConfigurationUpdate = default(EntityRef<ModuleConfigurationUpdate>);
			this._FileContent = default(EntityRef<FileContent>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);

	}
}
#pragma warning restore 1591
