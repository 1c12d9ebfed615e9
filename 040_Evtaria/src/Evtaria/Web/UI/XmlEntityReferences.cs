/*
 * Supplies entity names with their replacement strings, as dictionaries or, through an obsolete
 * overload, as Pair arrays, and resolves a name against the shorter set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace Evtaria.Web.UI
{
	public class XmlEntityReferences
	{
		public XmlEntityReferences()
		{
		}

		/// <summary>
		/// Holds only nbsp, the one name here outside XML's predefined entities; each call returns
		/// a new dictionary.
		/// </summary>
		public static Dictionary<string, string> GetNonXmlEntityReferences()
		{
			return new Dictionary<string, string>
				{
					{ "nbsp", " " }
				};
		}

		public static Dictionary<string, string> GetXmlEntityReferences()
		{
			return new Dictionary<string, string>
				{
					{ "nbsp", " " },
					{ "amp", "&" },
					{ "gt", ">" },
					{ "lt", "<" }
				};
		}

		/// <summary>
		/// With bOnlyNonDefaultXml true, only nbsp is returned. Otherwise amp is inserted ahead of
		/// it, giving amp, nbsp, gt, lt.
		/// </summary>
		[Obsolete]
		public static Pair[] GetXmlEntityReferences( bool bOnlyNonDefaultXml )
		{
			List<Pair> listEnitityReferences = new List<Pair>();
			listEnitityReferences.Add( new Pair( "nbsp", " " ) );
			if( bOnlyNonDefaultXml ) return listEnitityReferences.ToArray();
			listEnitityReferences.Insert( 0, new Pair( "amp", "&" ) );
			listEnitityReferences.Add( new Pair( "gt", ">" ) );
			listEnitityReferences.Add( new Pair( "lt", "<" ) );
			return listEnitityReferences.ToArray();
		}

		/// <summary>
		/// Resolves a non-xml-default entity reference.
		/// </summary>
		/// <example>
		///   If strEscapeSequence = 'nbsp', ResolveNonDefaultXmlEntityReference will return ' '.
		/// </example>
		/// <param name="strEscapeSequence">Escape Sequence without leading '&' sign and trailing ';'.</param>
		/// <returns>Resolved escape sequence.</returns>
		public static string ResolveNonDefaultXmlEntityReference( string strEscapeSequence )
		{
			// Compares case-sensitively against the nbsp-only array, so any other name, amp or lt
			// included, yields an empty string.
			foreach (var entityReference in GetXmlEntityReferences(true))
            {
				if(entityReference.First.ToString().Equals(strEscapeSequence))
				{
					return entityReference.Second.ToString();
				}
			}
			
			return string.Empty;
		}
	}
}
