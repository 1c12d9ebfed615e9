using System;

namespace Evtaria.Web.UI.Controls.DropDownAccountSelector
{
	public class DropDownAccount
	{
		public DropDownAccount( int id, String strUserName, String type )
			: this( id, strUserName, strUserName, type )
		{
		}

		/// <summary>
		/// An empty or null full name falls back to the user name, so FullName is not empty as long
		/// as a user name is given.
		/// </summary>
		public DropDownAccount( int id, String strUserName, String strFullName, String type )
		{
			Id		= id;
			UserName= strUserName;
			FullName= string.IsNullOrEmpty( strFullName ) ? strUserName : strFullName;
			Type	= type;
		}

		public int Id { get; set; }
		public String UserName { get; set; }
		public String FullName { get; set; }
		public String Type { get; set; }

		/// <summary>
		/// Text and icons used in confirm dialogs
		/// </summary>
		public String Confirm { get; set; }

		/// <summary>
		/// A specific type of an account or an owner entity
		/// </summary>
		public enum AccountType
		{
			user,
			team,
			schedule,
			feed
		}
	}
}
