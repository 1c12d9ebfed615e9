using System;

namespace Evtaria.Modules
{
	/// <summary>
	/// AttributeClass for the custom attribute 'ConfigurationParam'
	/// </summary>
	/// <remarks>,
	/// Can be used on string fields if they represent configuration parameters.
	/// Property name must not be the same name as the field
	/// """"""""""""""""""""""""""""""""""""""""""""""""""""""""""""""""""""
	/// 	[ ConfigurationParam ]
	/// 	protected string m_strParam1 = "";
	/// 
	/// 	public string Param1
	/// 	{
	/// 		get
	/// 		{ ...
	/// 
	/// 	[ ConfigurationParam ]
	/// 	protected string _Param;
	/// 
	/// 	public string PropName1
	/// 	{
	/// 		get
	/// 		{ ...
	/// """"""""""""""""""""""""""""""""""""""""""""""""""""""""""""""""""""
	/// Can't be used on the same field more than once.
	/// Should't be used on non string types
	/// </remarks>
	public class ConfigurationParam : Attribute
	{
        /// <summary>
        /// Marks the parameter value as one to be stored encrypted; defaults to false, leaving the
        /// value as plain text.
        /// </summary>
        public bool Encrypt { get; set; } = false;
	}
}
