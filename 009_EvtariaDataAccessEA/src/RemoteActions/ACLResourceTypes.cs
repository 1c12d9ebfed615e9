/*
 * Access-control resource kinds, where only RemoteActions, value one, is defined.
 */
namespace Evtaria.DataAccess.EA.RemoteActions
{
	public enum ACLResourceTypes
	{
		RemoteActions = 1
	}
}
