/*
 * Holds the single decimal result of a stored procedure as a row that LINQ to SQL fills and that
 * DataContractSerializer can carry.
 */
namespace Evtaria.DataAccess.EA.Database {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;
	

	[global::System.Runtime.Serialization.DataContractAttribute()]
	public class sp_AttachmentInsertResult {
		
		private System.Nullable<decimal> _Result;
		
		public sp_AttachmentInsertResult() {
		}
		
		/// <summary>
		/// Decimal(38,0) maps to decimal?, so a SQL NULL becomes null, but a stored value above
		/// decimal.MaxValue, about 7.9e28, cannot be represented.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Result", DbType="Decimal(38,0)")]
		[global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
		public System.Nullable<decimal> Result {
			get {
				return this._Result;
			}
			set {
				if ((this._Result != value)) {
					this._Result = value;
				}
			}
		}
	}
}
