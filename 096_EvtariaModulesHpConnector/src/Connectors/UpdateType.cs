/*
 * Names two update kinds, with Annotation 0 and Own 1.
 */
namespace Evtaria.Modules.HpConnector.Connectors
{
	public enum UpdateType
	{
		Annotation,  
		Own
	} 
}
