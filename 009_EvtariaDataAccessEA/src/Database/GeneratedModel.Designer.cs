namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.AlertReportSubscribers")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class AlertReportSubscriber : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _AlertReportID;
		
		private int _ProfileID;
		
		private System.Nullable<System.DateTime> _LastSent;
		
		private int _Options;
		
		private EntityRef<AlertReport> _AlertReport;

		private EntityRef<MMPROFILE_Min> _MMPROFILE_Min;

		private EntityRef<MMPROFILE> _MMPROFILE;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnAlertReportIDChanging(int value);
    partial void OnAlertReportIDChanged();
    partial void OnProfileIDChanging(int value);
    partial void OnProfileIDChanged();
    partial void OnLastSentChanging(System.Nullable<System.DateTime> value);
    partial void OnLastSentChanged();
    partial void OnOptionsChanging(int value);
    partial void OnOptionsChanged();
    partial void OnAlertReportChanging(AlertReport value);
    partial void OnAlertReportChanged();
    partial void OnMMPROFILE_MinChanging(MMPROFILE_Min value);
    partial void OnMMPROFILE_MinChanged();
    partial void OnMMPROFILEChanging(MMPROFILE value);
    partial void OnMMPROFILEChanged();
    #endregion
		
    public AlertReportSubscriber()
    {
      this.Initialize();
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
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
          this.OnIDChanging(value);
          this.SendPropertyChanging();
          this._ID = value;
          this.SendPropertyChanged("ID");
          this.OnIDChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlertReportID", DbType="Int NOT NULL")]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
    public int AlertReportID
    {
      get
      {
        return this._AlertReportID;
      }
      set
      {
        if ((this._AlertReportID != value))
        {
          if (this._AlertReport.HasLoadedOrAssignedValue)
          {
            throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
          }
          this.OnAlertReportIDChanging(value);
          this.SendPropertyChanging();
          this._AlertReportID = value;
          this.SendPropertyChanged("AlertReportID");
          this.OnAlertReportIDChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileID", DbType="Int NOT NULL")]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
    public int ProfileID
    {
      get
      {
        return this._ProfileID;
      }
      set
      {
        if ((this._ProfileID != value))
        {
					if ((this._MMPROFILE_Min.HasLoadedOrAssignedValue || this._MMPROFILE.HasLoadedOrAssignedValue))
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
          this.OnProfileIDChanging(value);
          this.SendPropertyChanging();
          this._ProfileID = value;
          this.SendPropertyChanged("ProfileID");
          this.OnProfileIDChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastSent", DbType="DateTime")]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
    public System.Nullable<System.DateTime> LastSent
    {
      get
      {
        return this._LastSent;
      }
      set
      {
        if ((this._LastSent != value))
        {
          this.OnLastSentChanging(value);
          this.SendPropertyChanging();
          this._LastSent = value;
          this.SendPropertyChanged("LastSent");
          this.OnLastSentChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int NOT NULL")]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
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
          this.OnOptionsChanging(value);
          this.SendPropertyChanging();
          this._Options = value;
          this.SendPropertyChanged("Options");
          this.OnOptionsChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.AssociationAttribute(Name="AlertReport_AlertReportSubscriber", Storage="_AlertReport", ThisKey="AlertReportID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
    public AlertReport AlertReport
    {
      get
      {
        return this._AlertReport.Entity;
      }
      set
      {
        AlertReport previousValue = this._AlertReport.Entity;
        if (((previousValue != value) 
                    || (this._AlertReport.HasLoadedOrAssignedValue == false)))
        {
          this.OnAlertReportChanging(value);
          this.SendPropertyChanging();
          if ((previousValue != null))
          {
            this._AlertReport.Entity = null;
            previousValue.AlertReportSubscribers.Remove(this);
          }
          this._AlertReport.Entity = value;
          if ((value != null))
          {
            value.AlertReportSubscribers.Add(this);
            this._AlertReportID = value.ID;
          }
          else
          {
            this._AlertReportID = default(int);
          }
          this.SendPropertyChanged("AlertReport");
          this.OnAlertReportChanged();
        }
      }
    }

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_Min_AlertReportSubscriber", Storage="_MMPROFILE_Min", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMPROFILE_Min MMPROFILE_Min
		{
			get
			{
				return this._MMPROFILE_Min.Entity;
			}
			set
			{
				MMPROFILE_Min previousValue = this._MMPROFILE_Min.Entity;
				if (((previousValue != value) 
							|| (this._MMPROFILE_Min.HasLoadedOrAssignedValue == false)))
				{
					this.OnMMPROFILE_MinChanging(value);
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMPROFILE_Min.Entity = null;
						previousValue.AlertReportSubscribers.Remove(this);
					}
					this._MMPROFILE_Min.Entity = value;
					if ((value != null))
					{
						value.AlertReportSubscribers.Add(this);
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = default(int);
					}
					this.SendPropertyChanged("MMPROFILE_Min");
					this.OnMMPROFILE_MinChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MMPROFILE_AlertReportSubscriber", Storage="_MMPROFILE", ThisKey="ProfileID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MMPROFILE MMPROFILE
		{
			get
			{
				return this._MMPROFILE.Entity;
			}
			set
			{
				MMPROFILE previousValue = this._MMPROFILE.Entity;
				if (((previousValue != value) 
							|| (this._MMPROFILE.HasLoadedOrAssignedValue == false)))
				{
					this.OnMMPROFILEChanging(value);
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._MMPROFILE.Entity = null;
						previousValue.AlertReportSubscribers.Remove(this);
					}
					this._MMPROFILE.Entity = value;
					if ((value != null))
					{
						value.AlertReportSubscribers.Add(this);
						this._ProfileID = value.ID;
					}
					else
					{
						this._ProfileID = default(int);
					}
					this.SendPropertyChanged("MMPROFILE");
					this.OnMMPROFILEChanged();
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
      this._AlertReport = default(EntityRef<AlertReport>);
			this._MMPROFILE_Min = default(EntityRef<MMPROFILE_Min>);
			this._MMPROFILE = default(EntityRef<MMPROFILE>);
      this.OnCreated();
    }

		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
    {
      this.Initialize();
    }
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MediaChainItemsBackup")]
  [global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class MediaChainItemsBackup : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private int _MediaChainID;
		
		private int _MediaTypeID;
		
		private int _Order;
		
		private System.Nullable<int> _Options;

		private EntityRef<MediaChain> _MediaChain;
		
		private EntityRef<MediaTypesManifest> _MediaTypesManifest;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnIDChanging(int value);
    partial void OnIDChanged();
    partial void OnMediaChainIDChanging(int value);
    partial void OnMediaChainIDChanged();
    partial void OnMediaTypeIDChanging(int value);
    partial void OnMediaTypeIDChanged();
    partial void OnOrderChanging(int value);
    partial void OnOrderChanged();
    partial void OnOptionsChanging(System.Nullable<int> value);
    partial void OnOptionsChanged();
    partial void OnMediaChainChanging(MediaChain value);
    partial void OnMediaChainChanged();
    partial void OnMediaTypesManifestChanging(MediaTypesManifest value);
    partial void OnMediaTypesManifestChanged();
    #endregion
		
    public MediaChainItemsBackup()
    {
      this.Initialize();
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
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
          this.OnIDChanging(value);
          this.SendPropertyChanging();
          this._ID = value;
          this.SendPropertyChanged("ID");
          this.OnIDChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaChainID", DbType="Int NOT NULL")]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
    public int MediaChainID
    {
      get
      {
        return this._MediaChainID;
      }
      set
      {
        if ((this._MediaChainID != value))
        {
          if (this._MediaChain.HasLoadedOrAssignedValue)
          {
            throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
          }
          this.OnMediaChainIDChanging(value);
          this.SendPropertyChanging();
          this._MediaChainID = value;
          this.SendPropertyChanged("MediaChainID");
          this.OnMediaChainIDChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MediaTypeID", DbType="Int NOT NULL")]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
    public int MediaTypeID
    {
      get
      {
        return this._MediaTypeID;
      }
      set
      {
        if ((this._MediaTypeID != value))
        {
					if (this._MediaTypesManifest.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
          this.OnMediaTypeIDChanging(value);
          this.SendPropertyChanging();
          this._MediaTypeID = value;
          this.SendPropertyChanged("MediaTypeID");
          this.OnMediaTypeIDChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Name="[Order]", Storage="_Order", DbType="Int NOT NULL")]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
    public int Order
    {
      get
      {
        return this._Order;
      }
      set
      {
        if ((this._Order != value))
        {
          this.OnOrderChanging(value);
          this.SendPropertyChanging();
          this._Order = value;
          this.SendPropertyChanged("Order");
          this.OnOrderChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
    [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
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
          this.OnOptionsChanging(value);
          this.SendPropertyChanging();
          this._Options = value;
          this.SendPropertyChanged("Options");
          this.OnOptionsChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaChain_MediaChainItemsBackup", Storage="_MediaChain", ThisKey="MediaChainID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
    public MediaChain MediaChain
    {
      get
      {
        return this._MediaChain.Entity;
      }
      set
      {
        MediaChain previousValue = this._MediaChain.Entity;
        if (((previousValue != value) 
                    || (this._MediaChain.HasLoadedOrAssignedValue == false)))
        {
          this.OnMediaChainChanging(value);
          this.SendPropertyChanging();
          if ((previousValue != null))
          {
            this._MediaChain.Entity = null;
            previousValue.MediaChainItemsBackups.Remove(this);
          }
          this._MediaChain.Entity = value;
          if ((value != null))
          {
            value.MediaChainItemsBackups.Add(this);
            this._MediaChainID = value.ID;
          }
          else
          {
            this._MediaChainID = default(int);
          }
          this.SendPropertyChanged("MediaChain");
          this.OnMediaChainChanged();
        }
      }
    }
    
    [global::System.Data.Linq.Mapping.AssociationAttribute(Name="MediaTypesManifest_MediaChainItemsBackup", Storage="_MediaTypesManifest", ThisKey="MediaTypeID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
    public MediaTypesManifest MediaTypesManifest
    {
      get
      {
        return this._MediaTypesManifest.Entity;
      }
      set
      {
        MediaTypesManifest previousValue = this._MediaTypesManifest.Entity;
        if (((previousValue != value) 
                    || (this._MediaTypesManifest.HasLoadedOrAssignedValue == false)))
        {
          this.OnMediaTypesManifestChanging(value);
          this.SendPropertyChanging();
          if ((previousValue != null))
          {
            this._MediaTypesManifest.Entity = null;
            previousValue.MediaChainItemsBackups.Remove(this);
          }
          this._MediaTypesManifest.Entity = value;
          if ((value != null))
          {
            value.MediaChainItemsBackups.Add(this);
            this._MediaTypeID = value.ID;
          }
          else
          {
            this._MediaTypeID = default(int);
          }
          this.SendPropertyChanged("MediaTypesManifest");
          this.OnMediaTypesManifestChanged();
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
      this._MediaChain = default(EntityRef<MediaChain>);
      this._MediaTypesManifest = default(EntityRef<MediaTypesManifest>);
      this.OnCreated();
    }

		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
    {
      this.Initialize();
    }
	}
}
#pragma warning restore 1591
