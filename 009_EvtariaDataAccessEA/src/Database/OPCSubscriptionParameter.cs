/*
 * Maps one row of dbo.OPCSubscriptionParameter as a LINQ to SQL entity and WCF data contract in a
 * one-to-one relation with EventParameter. Its primary key, EventParameterID, is also the foreign
 * key to that parent, so the key comes from the parent rather than from the database. The
 * EventParameter setter releases this row from the previous parent's OPCSubscriptionParameter
 * property, attaches it to the new parent and copies that parent's ID into the key field. The
 * other setters share one order: Changing hook, PropertyChanging, store, PropertyChanged, Changed
 * hook. Initialize runs from both the constructor and OnDeserializing.
 */
#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using System.Runtime.Serialization;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OPCSubscriptionParameter")]
	[DataContract]
	public partial class OPCSubscriptionParameter : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single empty-named argument object, reused for every PropertyChanging raise instead of
		/// allocating one per set.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _EventParameterID;
		
		private string _NameSpace;
		
		private int _NodeIdTyp;
		
		private string _NodeId;
		
		/// <summary>
		/// Nullable to match the Float column, which allows NULL.
		/// </summary>
		private System.Nullable<double> _Deadband;
		
		private int _DeadbandTyp;
		
		private int _GenerateEvents;
		
		private System.Guid _UniqueConnectionID;
		
		/// <summary>
		/// Empty until it is assigned or loaded. The key setter checks its state before allowing
		/// EventParameterID to change.
		/// </summary>
		private EntityRef<EventParameter> _EventParameter;
		
    #region Extensibility Method Definitions
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnEventParameterIDChanging(int value);
    partial void OnEventParameterIDChanged();
    partial void OnNameSpaceChanging(string value);
    partial void OnNameSpaceChanged();
    partial void OnNodeIdTypChanging(int value);
    partial void OnNodeIdTypChanged();
    partial void OnNodeIdChanging(string value);
    partial void OnNodeIdChanged();
    partial void OnDeadbandChanging(System.Nullable<double> value);
    partial void OnDeadbandChanged();
    partial void OnDeadbandTypChanging(int value);
    partial void OnDeadbandTypChanged();
    partial void OnGenerateEventsChanging(int value);
    partial void OnGenerateEventsChanged();
    partial void OnUniqueConnectionIDChanging(System.Guid value);
    partial void OnUniqueConnectionIDChanged();
    #endregion
		
		public OPCSubscriptionParameter()
		{
			this.Initialize();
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
			this._EventParameter = default(EntityRef<EventParameter>);
			OnCreated();
		}
		
		/// <summary>
		/// Marked IsPrimaryKey but not IsDbGenerated, so the value must be supplied before the row
		/// is inserted, either directly or by assigning EventParameter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventParameterID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
		public int EventParameterID
		{
			get
			{
				return this._EventParameterID;
			}
			set
			{
				if ((this._EventParameterID != value))
				{
					// Once the parent has been loaded or assigned, the key can change only by
					// assigning a different EventParameter.
					if (this._EventParameter.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnEventParameterIDChanging(value);
					this.SendPropertyChanging();
					this._EventParameterID = value;
					this.SendPropertyChanged("EventParameterID");
					this.OnEventParameterIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NameSpace", DbType="NVarChar(MAX)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
		public string NameSpace
		{
			get
			{
				return this._NameSpace;
			}
			set
			{
				// String != compares contents, so null and an empty string count as different
				// values and switching between them raises events.
				if ((this._NameSpace != value))
				{
					this.OnNameSpaceChanging(value);
					this.SendPropertyChanging();
					this._NameSpace = value;
					this.SendPropertyChanged("NameSpace");
					this.OnNameSpaceChanged();
				}
			}
		}
		
		/// <summary>
		/// Like DeadbandTyp and GenerateEvents, this int is stored as given; no setter in this
		/// class checks its range.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NodeIdTyp", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
		public int NodeIdTyp
		{
			get
			{
				return this._NodeIdTyp;
			}
			set
			{
				if ((this._NodeIdTyp != value))
				{
					this.OnNodeIdTypChanging(value);
					this.SendPropertyChanging();
					this._NodeIdTyp = value;
					this.SendPropertyChanged("NodeIdTyp");
					this.OnNodeIdTypChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NodeId", DbType="NVarChar(MAX)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
		public string NodeId
		{
			get
			{
				return this._NodeId;
			}
			set
			{
				if ((this._NodeId != value))
				{
					this.OnNodeIdChanging(value);
					this.SendPropertyChanging();
					this._NodeId = value;
					this.SendPropertyChanged("NodeId");
					this.OnNodeIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Deadband", DbType="Float")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
		public System.Nullable<double> Deadband
		{
			get
			{
				return this._Deadband;
			}
			set
			{
				// The lifted comparison treats null versus 0 as a change, while null versus null
				// counts as no change and returns early.
				if ((this._Deadband != value))
				{
					this.OnDeadbandChanging(value);
					this.SendPropertyChanging();
					this._Deadband = value;
					this.SendPropertyChanged("Deadband");
					this.OnDeadbandChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeadbandTyp", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
		public int DeadbandTyp
		{
			get
			{
				return this._DeadbandTyp;
			}
			set
			{
				if ((this._DeadbandTyp != value))
				{
					this.OnDeadbandTypChanging(value);
					this.SendPropertyChanging();
					this._DeadbandTyp = value;
					this.SendPropertyChanged("DeadbandTyp");
					this.OnDeadbandTypChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GenerateEvents", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
		public int GenerateEvents
		{
			get
			{
				return this._GenerateEvents;
			}
			set
			{
				if ((this._GenerateEvents != value))
				{
					this.OnGenerateEventsChanging(value);
					this.SendPropertyChanging();
					this._GenerateEvents = value;
					this.SendPropertyChanged("GenerateEvents");
					this.OnGenerateEventsChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UniqueConnectionID", DbType="UniqueIdentifier NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
		public System.Guid UniqueConnectionID
		{
			get
			{
				return this._UniqueConnectionID;
			}
			set
			{
				// Guid comparison is by value, so assigning an equal Guid raises no events.
				if ((this._UniqueConnectionID != value))
				{
					this.OnUniqueConnectionIDChanging(value);
					this.SendPropertyChanging();
					this._UniqueConnectionID = value;
					this.SendPropertyChanged("UniqueConnectionID");
					this.OnUniqueConnectionIDChanged();
				}
			}
		}
		
		/// <summary>
		/// ThisKey and OtherKey tie this row's primary key to EventParameter.ID. There is no
		/// DeleteOnNull, so setting the reference to null only sets the key to 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventParameter_OPCSubscriptionParameter", Storage="_EventParameter", ThisKey="EventParameterID", OtherKey="ID", IsForeignKey=true)]
		public EventParameter EventParameter
		{
			get
			{
				return this._EventParameter.Entity;
			}
			set
			{
				EventParameter previousValue = this._EventParameter.Entity;
				// Runs on a change, or on the first assignment even if it repeats the current
				// value, so the reference becomes assigned and the key guard takes effect.
				if (((previousValue != value) 
							|| (this._EventParameter.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared first, so that if the old parent's setter assigns this reference
						// back to null, that assignment finds no change.
						this._EventParameter.Entity = null;
						previousValue.OPCSubscriptionParameter = null;
					}
					this._EventParameter.Entity = value;
					if ((value != null))
					{
						// Points the parent's one-to-one property at this row, then copies the
						// parent's ID; a parent whose ID is 15 gives this row the key 15.
						value.OPCSubscriptionParameter = this;
						this._EventParameterID = value.ID;
					}
					else
					{
						this._EventParameterID = default(int);
					}
					this.SendPropertyChanged("EventParameter");
				}
			}
		}
		
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Deserialization skips the constructor, so the reference is reset and OnCreated runs
			// here before members are read.
			this.Initialize();
		}
	}
}
#pragma warning restore 1591
