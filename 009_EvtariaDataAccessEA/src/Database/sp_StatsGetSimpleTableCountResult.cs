/*
 * Carries the single BigInt count column of a stored-procedure row for LINQ to SQL materialization
 * and data-contract serialization.
 */
namespace Evtaria.DataAccess.EA.Database {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	

	[global::System.Runtime.Serialization.DataContractAttribute()]
	public class sp_StatsGetSimpleTableCountResult {
		
		private long _Cnt;
		
		public sp_StatsGetSimpleTableCountResult() {
		}
		
		/// <summary>
		/// The column is NOT NULL and the property is a plain long, so a NULL count makes
		/// materialization fail instead of yielding zero.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Cnt", DbType="BigInt NOT NULL")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public long Cnt {
			get {
				return this._Cnt;
			}
			set {
				if ((this._Cnt != value)) {
					this._Cnt = value;
				}
			}
		}
	}
}
