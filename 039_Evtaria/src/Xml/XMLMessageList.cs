/*
 * Keeps CXMLMessage objects in order on top of CollectionBase, and each typed member passes
 * straight to the inner List.
 */
using System.Collections;

namespace Evtaria.Xml
{
	public class XMLMessageList : CollectionBase   
	{

		#region Indexer

		public CXMLMessage this[int index] 
		{
			get 
			{ 
				// The stored object is cast back to CXMLMessage on every read.
				return (CXMLMessage) List[index]; 
			}
			set 
			{ 
				List[index] = value;
			}
		}

		#endregion 

		#region Methods
		public int Add(CXMLMessage xmlMessage) 
		{
			// Returns the zero-based position at which the message was appended.
			return List.Add(xmlMessage);
		}

		public void Insert(int index, CXMLMessage xmlMessage) 
		{
			List.Insert(index, xmlMessage);
		}

		public void Remove(CXMLMessage xmlMessage) 
		{
			List.Remove(xmlMessage);
		}

		public bool Contains(CXMLMessage xmlMessage) 
		{
			return List.Contains(xmlMessage);
		}

		#endregion
	}
}
