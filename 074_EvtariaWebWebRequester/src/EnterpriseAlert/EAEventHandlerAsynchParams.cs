/*
 * Carries the event, the request object and the result handler through BeginGetResponse's state
 * argument so the completion callback can recover all three. Values are set once in the
 * constructor and exposed read-only.
 */
using Evtaria.Common.Logging;

namespace Evtaria.Web.WebRequester.EnterpriseAlert
{
	public class EAEventHandlerAsynchParams
	{
		private EAEvent m_EAEvent;
		private HandleEAEventHandlerResult	m_HandleEAEventHandlerResult;
		private object m_objRequestObject;

		public EAEventHandlerAsynchParams(EAEvent eventToHandle, object objRequestObject, HandleEAEventHandlerResult handleEAEventHandlerResult)
		{
			m_EAEvent = eventToHandle;
			m_HandleEAEventHandlerResult = handleEAEventHandlerResult;	
			m_objRequestObject = objRequestObject;
		}

		public EAEvent EAEvent
		{
			get {return m_EAEvent;}
		}

		public HandleEAEventHandlerResult HandleEAEventHandlerResult
		{
			get {return m_HandleEAEventHandlerResult;}
		}

		public object RequestObject
		{
			get {return m_objRequestObject;}
		}
	}
}
