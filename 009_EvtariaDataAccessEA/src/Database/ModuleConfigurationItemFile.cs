namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ModuleConfigurationItemFiles")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class ModuleConfigurationItemFile : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Nullable<int> _Options;
		
		private int _FileContentID;
		
		private int _ModuleConfigurationItemID;
		
		private EntityRef<FileContent> _FileContent;
		
		public ModuleConfigurationItemFile()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=1)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileContentID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
		public int FileContentID
		{
			get
			{
				return this._FileContentID;
			}
			set
			{
				if ((this._FileContentID != value))
				{
					this.SendPropertyChanging();
					this._FileContentID = value;
					this.SendPropertyChanged("FileContentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ModuleConfigurationItemID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public int ModuleConfigurationItemID
		{
			get
			{
				return this._ModuleConfigurationItemID;
			}
			set
			{
				if ((this._ModuleConfigurationItemID != value))
				{
					this.SendPropertyChanging();
					this._ModuleConfigurationItemID = value;
					this.SendPropertyChanged("ModuleConfigurationItemID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileContent_ModuleConfigurationItemFile", Storage="_FileContent", ThisKey="FileContentID", OtherKey="ID", IsForeignKey=true)]
		public FileContent FileContent
		{
			get
			{
				return this._FileContent.Entity;
			}
			set
			{
				if (((this._FileContent.Entity != value) || (this._FileContent.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._FileContent.Entity = value;
					if ((value != null))
					{
						this._FileContentID = value.ID;
					}
					this.SendPropertyChanged("FileContent");
				}
			}
		}
		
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
		
		private void Initialize()
		{
			this._FileContent = default(EntityRef<FileContent>);
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
