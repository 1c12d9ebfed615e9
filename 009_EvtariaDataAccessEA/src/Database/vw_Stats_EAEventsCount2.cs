/*
 * Maps rows of the database view dbo.vw_Stats_EAEventsCount2, which has the same shape as
 * vw_Stats_EAEventsCount: an int Direction and a nullable long Cnt. Without
 * INotifyPropertyChanging or a mapped primary key, LINQ to SQL only reads these rows. The setters
 * skip unchanged values and wrap the store in the partial Changing and Changed hooks.
 */
#pragma warning disable 1591

namespace Evtaria.DataAccess.EA.Database
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;
	using System.Runtime.Serialization;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.vw_Stats_EAEventsCount2")]
	[DataContract]
	public partial class vw_Stats_EAEventsCount2
	{
		
		private int _Direction;
		
		/// <summary>
		/// Nullable because the BigInt column may hold NULL, which is kept distinct from a count of
		/// 0.
		/// </summary>
		private System.Nullable<long> _Cnt;
		
    #region Extensibility Method Definitions
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnDirectionChanging(int value);
    partial void OnDirectionChanged();
    partial void OnCntChanging(System.Nullable<long> value);
    partial void OnCntChanged();
    #endregion
		
		public vw_Stats_EAEventsCount2()
		{
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Direction", DbType="Int NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
		public int Direction
		{
			get
			{
				return this._Direction;
			}
			set
			{
				if ((this._Direction != value))
				{
					this.OnDirectionChanging(value);
					this._Direction = value;
					this.OnDirectionChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Cnt", DbType="BigInt")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
		public System.Nullable<long> Cnt
		{
			get
			{
				return this._Cnt;
			}
			set
			{
				// Lifted comparison: null versus 0 counts as a change, while null versus null
				// returns early.
				if ((this._Cnt != value))
				{
					this.OnCntChanging(value);
					this._Cnt = value;
					this.OnCntChanged();
				}
			}
		}
	}
}
#pragma warning restore 1591
