/*
 * Pairs a field name with a sort direction for one ORDER BY term. The parameterless constructor
 * leaves the field empty and the direction at ASC, the enum's zero value.
 */
namespace Evtaria.Database
{
	/// <summary>
	/// Summary description for SQLOrderBy.
	/// </summary>
	public class SQLOrderBy
	{
		#region Members

		private Order m_Order;

		private string m_strField = "";

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the field.
		/// </summary>
		/// <value>The field.</value>
		public string Field
		{
			get{ return m_strField; }
			set{ m_strField = value; }
		}

		/// <summary>
		/// Gets or sets the ordering.
		/// </summary>
		/// <value>The ordering.</value>
		public Order Ordering
		{
			get { return m_Order; }
			set { m_Order = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="SQLOrderBy"/> class.
		/// </summary>
		public SQLOrderBy()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SQLOrderBy"/> class.
		/// </summary>
		/// <param name="strField">The STR field.</param>
		/// <param name="order">The order.</param>
		public SQLOrderBy(string strField, Order order)
		{
			// The field is stored exactly as given, null included; nothing here quotes or checks
			// it.
			m_strField = strField;
			m_Order = order;
		}

        #endregion

		#region Enums

		public enum Order
		{
			ASC = 0,
			DESC = 1
		}
		#endregion
	}
}
