namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EventParameters")]
	[global::System.Runtime.Serialization.DataContractAttribute()]
	public partial class EventParameter : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		private string _DisplayName;
		
		private string _ParameterXPath;
		
		private string _XPath;
		
		private string _Name;
		
		private string _ParameterDisplayName;
		
		private int _ForbiddenEvaluations;
		
		private int _ProviderID;
		
		private string _Description;
		
		private System.Nullable<int> _Options;
		
		private Evtaria.Common.Definitions.EnterpriseAlert.EventParameterOptions _ParameterOptions;
		
		private string _Path;
		
		private int _ParameterForbiddenEvaluations;
		
		private System.Nullable<int> _EvaluationTypeCausingInvisibility;
		
		private bool _UseableForDuplicateSuppression;
		
		private EntityRef<OPCSubscriptionParameter> _OPCSubscriptionParameter;
		
		private EntitySet<EventParametersDisplayed> _EventParametersDisplayeds;
		
		private EntitySet<EventParameterValue> _EventParameterValues;
		
		public EventParameter()
		{
			this.Initialize();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		[global::System.Runtime.Serialization.DataMember(Order=1)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DisplayName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=2)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterXPath", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=3)]
		public string ParameterXPath
		{
			get
			{
				return this._ParameterXPath;
			}
			set
			{
				if ((this._ParameterXPath != value))
				{
					this.SendPropertyChanging();
					this._ParameterXPath = value;
					this.SendPropertyChanged("ParameterXPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_XPath", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=4)]
		public string XPath
		{
			get
			{
				return this._XPath;
			}
			set
			{
				if ((this._XPath != value))
				{
					this.SendPropertyChanging();
					this._XPath = value;
					this.SendPropertyChanged("XPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=5)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterDisplayName", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=6)]
		public string ParameterDisplayName
		{
			get
			{
				return this._ParameterDisplayName;
			}
			set
			{
				if ((this._ParameterDisplayName != value))
				{
					this.SendPropertyChanging();
					this._ParameterDisplayName = value;
					this.SendPropertyChanged("ParameterDisplayName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ForbiddenEvaluations", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=7)]
		public int ForbiddenEvaluations
		{
			get
			{
				return this._ForbiddenEvaluations;
			}
			set
			{
				if ((this._ForbiddenEvaluations != value))
				{
					this.SendPropertyChanging();
					this._ForbiddenEvaluations = value;
					this.SendPropertyChanged("ForbiddenEvaluations");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProviderID", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=8)]
		public int ProviderID
		{
			get
			{
				return this._ProviderID;
			}
			set
			{
				if ((this._ProviderID != value))
				{
					this.SendPropertyChanging();
					this._ProviderID = value;
					this.SendPropertyChanged("ProviderID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=9)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Options", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=10)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterOptions", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=11)]
		public Evtaria.Common.Definitions.EnterpriseAlert.EventParameterOptions ParameterOptions
		{
			get
			{
				return this._ParameterOptions;
			}
			set
			{
				if ((this._ParameterOptions != value))
				{
					this.SendPropertyChanging();
					this._ParameterOptions = value;
					this.SendPropertyChanged("ParameterOptions");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Path", DbType="NVarChar(255)")]
		[global::System.Runtime.Serialization.DataMember(Order=12)]
		public string Path
		{
			get
			{
				return this._Path;
			}
			set
			{
				if ((this._Path != value))
				{
					this.SendPropertyChanging();
					this._Path = value;
					this.SendPropertyChanged("Path");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParameterForbiddenEvaluations", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=13)]
		public int ParameterForbiddenEvaluations
		{
			get
			{
				return this._ParameterForbiddenEvaluations;
			}
			set
			{
				if ((this._ParameterForbiddenEvaluations != value))
				{
					this.SendPropertyChanging();
					this._ParameterForbiddenEvaluations = value;
					this.SendPropertyChanged("ParameterForbiddenEvaluations");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EvaluationTypeCausingInvisibility", DbType="Int")]
		[global::System.Runtime.Serialization.DataMember(Order=14)]
		public System.Nullable<int> EvaluationTypeCausingInvisibility
		{
			get
			{
				return this._EvaluationTypeCausingInvisibility;
			}
			set
			{
				if ((this._EvaluationTypeCausingInvisibility != value))
				{
					this.SendPropertyChanging();
					this._EvaluationTypeCausingInvisibility = value;
					this.SendPropertyChanged("EvaluationTypeCausingInvisibility");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UseableForDuplicateSuppression", DbType="Bit NOT NULL")]
		[global::System.Runtime.Serialization.DataMember(Order=15)]
		public bool UseableForDuplicateSuppression
		{
			get
			{
				return this._UseableForDuplicateSuppression;
			}
			set
			{
				if ((this._UseableForDuplicateSuppression != value))
				{
					this.SendPropertyChanging();
					this._UseableForDuplicateSuppression = value;
					this.SendPropertyChanged("UseableForDuplicateSuppression");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="OPCSubscriptionParameter_EventParameter", Storage="_OPCSubscriptionParameter", ThisKey="ID", OtherKey="EventParameterID")]
		public OPCSubscriptionParameter OPCSubscriptionParameter
		{
			get
			{
				return this._OPCSubscriptionParameter.Entity;
			}
			set
			{
				if (((this._OPCSubscriptionParameter.Entity != value) || (this._OPCSubscriptionParameter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					this._OPCSubscriptionParameter.Entity = value;
					this.SendPropertyChanged("OPCSubscriptionParameter");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventParameter_EventParametersDisplayed", Storage="_EventParametersDisplayeds", ThisKey="ID", OtherKey="ParameterID")]
		public EntitySet<EventParametersDisplayed> EventParametersDisplayeds
		{
			get
			{
				return this._EventParametersDisplayeds;
			}
			set
			{
				this._EventParametersDisplayeds.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventParameter_EventParameterValue", Storage="_EventParameterValues", ThisKey="ID", OtherKey="ParameterID")]
		public EntitySet<EventParameterValue> EventParameterValues
		{
			get
			{
				return this._EventParameterValues;
			}
			set
			{
				this._EventParameterValues.Assign(value);
			}
		}
		
		private bool _IsInDatabase = true;

		/// <summary>
		/// False for a parameter that the portal makes up and that no table row holds.
		/// </summary>
		public bool IsInDatabase
		{
			get { return this._IsInDatabase; }
			set { this._IsInDatabase = value; }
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
			this._OPCSubscriptionParameter = default(EntityRef<OPCSubscriptionParameter>);
			this._EventParametersDisplayeds = new EntitySet<EventParametersDisplayed>();
			this._EventParameterValues = new EntitySet<EventParameterValue>();
		}
		
		[global::System.Runtime.Serialization.OnDeserializingAttribute()]
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
}
