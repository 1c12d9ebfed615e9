using System.Collections;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Defines event handlers for the Voice Xml interpreter which are executed on certain activities
    /// </summary>
    public class VoiceXmlParserActions
    {
        /// <summary>
        /// Generic argument that is passed to every call of the other events. You can use this to pass information from the outside the interpreter to the events
        /// </summary>
        public object CustomActionArgument;

        /// <summary>
        /// Occurs during a PromptWithDTMF action.
        /// </summary>
        public delegate string ActionPromptWithDTMF(PromptWithDTMFOptions callOptions, string language, object customArgument);
        /// <summary>
        /// Occurs during a prompt action.
        /// </summary>
        public delegate void ActionPrompt(string strText, string language, object customArgument);
        /// <summary>
        /// Occurs during a SendStatus action.
        /// </summary>
        public delegate void ActionSendStatusMessage(string strStatus, string strDescription, object customArgument);
        /// <summary>
        /// Occurs during a SendMessage action.
        /// </summary>
        public delegate void ActionSendMessage(string strMessage, object customArgument);
        /// <summary>
        /// Occurs during a disconnect action.
        /// </summary>
        public delegate void ActionDisconnect(object customArgument);
        /// <summary>
        /// Occurs during job cancellation
        /// </summary>
        public delegate void ActionCanceled(object customArgument);
        /// <summary>
        /// Occurs when an if condition is beeing evaluated with an evaluation function
        /// </summary>
        public delegate bool ActionIfEvaluationFunction(string strFunctionName, object[] arrayParameters, object customArgument);
        /// <summary>
        /// Occurs when a system sound should be played.
        /// </summary>
        public delegate void ActionPlaySystemSound(SystemSounds soundToPlay, object customArgument);
        /// <summary>
        /// Occurs when a sound file should be played.
        /// </summary>
        public delegate void ActionPlaySound(string strFile, object customArgument);
        /// <summary>
        /// Occurs during a record action.
        /// </summary>
        public delegate string ActionRecord(RecordWithDTMFOptions recordOptions, object customArgument);

        /// <summary>
        /// Occurs when the PromptWithDTMF action needs to be performed
        /// </summary>
        public ActionPromptWithDTMF OnActionPromptWithDTMF { get; set; } = (callOptions, language, customArgument) => { return ""; };
        /// <summary>
        /// Occurs when the prompt action needs to be performed
        /// </summary>
        public ActionPrompt OnActionPrompt { get; set; } = (strText, language, customArgument) => { };
        /// <summary>
        /// Occurs when the send status action needs to be performed
        /// </summary>
        public ActionSendStatusMessage OnActionSendStatusMessage { get; set; } = (strStatus, strDescription, customArgument) => { };
        /// <summary>
        /// Occurs when the send message action needs to be performed
        /// </summary>
        public ActionSendMessage OnActionSendMessage { get; set; } = (strMessage, customArgument) => { };
        /// <summary>
        /// Occurs when the disconnect action needs to be performed
        /// </summary>
        public ActionDisconnect OnActionDisconnect { get; set; } = (customArgument) => { };
        /// <summary>
        /// Occurs when the vxml operation is canceled
        /// </summary>
        public ActionCanceled OnActionCanceled { get; set; } = (customArgument) => { };
        /// <summary>
        /// Occurs when an if condition is evaluated with an evaluation function
        /// </summary>
        public ActionIfEvaluationFunction OnActionIfEvaluationFunction { get; set; } = (strFunctionName, arrayParameters, customArgument) => { return false; };
        /// <summary>
        /// Occurs when a system sound should be played
        /// </summary>        
        public ActionPlaySystemSound OnActionPlaySystemSound { get; set; } = (soundToPlay, customArgument) => { };
        /// <summary>
        /// Occurs when a sound file should be played
        /// </summary>
        public ActionPlaySound OnActionPlaySound { get; set; } = (strFile, customArgument) => { };
        /// <summary>
        /// Occurs when a record action with DTMF is performed
        /// </summary>
        public ActionRecord OnActionRecord { get; set; } = (recordOptions, customArgument) => { return ""; };

        /// <summary>
        /// Occurs when a user name should be resolved
        /// </summary>
        /// <param name="strCallNumber">The STR call ID.</param>
        /// <returns></returns>
        public delegate string ActionResolveUserName(string strCallNumber, int nUserID);
        /// <summary>
        /// Occurs when a call connect is requested
        /// </summary>
        public System.Action<CallConnectArguments> OnActionCallConnect { get; set; } = (connectArgs) => { };
        /// <summary>
        /// Occurs when call connect request is initiated. Used for returning the VXml
        /// </summary>
        public System.Action OnActionCallConnectAccept { get; set; } = () => { };
        /// <summary>
        /// Occurs when the Call should be transferred to the destination
        /// </summary>
        public System.Action OnActionCallTransfer { get; set; } = () => { };
        /// <summary>
        /// Occurs when a user name is requested
        /// </summary>
        public ActionResolveUserName OnActionResolveUserName { get; set; } = (strCallNumber, nUserID) => { return ""; };

        /// <summary>
        /// Occurs when a Conference should be started
        /// </summary>
        public System.Action<CreateConferenceArguments> OnActionCreateConference { get; set; } = (args) => { };
        /// <summary>
        /// Occurs when a join to a certain Conference is initiated
        /// </summary>
        public System.Action OnActionJoinConference { get; set; } = () => { };
        /// <summary>
        /// Occurs when a conference event occurs
        /// </summary>
        public System.Action<ConferenceEventCallbackDelegate> OnActionConference { get; set; } = (callback) => { };

        /// <summary>
        /// Occurs when a wait loop should be started
        /// </summary>
        public delegate void ActionWaitLoopStart(string strID);
        /// <summary>
        /// Occurs when a wait loop should be started
        /// </summary>
        public ActionWaitLoopStart OnActionWaitLoopStart { get; set; } = (id) => { };
        /// <summary>
        /// Occurs when a wait loop should be stopped
        /// </summary>
        public System.Action OnActionWaitLoopStop { get; set; } = () => { };

        /// <summary>
        /// Selects the items by using the type and an filter query. If the filter is null all items should be returned
        /// </summary>
        public delegate IList ActionSelectItems(string type, string filter);
        /// <summary>
        /// Selects the item count of the items returned in the current selection.
        /// This method must use the same arguments as SelectItems when returning the count of the items and needs to precede the SelectItem method.
        /// </summary>
        public delegate int ActionGetItemCount(string type, string filter);
        /// <summary>
        /// Selects a single item and returns all fields of the item as NameValueCollection
        /// </summary>
        public delegate NameValueCollection ActionSelectItem(object item, int index);

        /// <summary>
        /// Occurs when a list of items should be selected
        /// </summary>
        public ActionSelectItems OnActionSelectItems { get; set; } = (type, filter) => { return null; };
        /// <summary>
        /// Occurs after/when a list of items is selected in order to determine the item count
        /// </summary>
        public ActionGetItemCount OnActionGetItemCount { get; set; } = (type, filter) => { return 0; };
        /// <summary>
        /// Occours when a list of items has been selected in order to get more information about a single item
        /// </summary>
        public ActionSelectItem OnActionSelectItem { get; set; } = (item, index) => { return null; };
        /// <summary>
        /// Occurs when the current item selection lvalue needs to be cleared
        /// </summary>
        public System.Action OnActionCleanupItemSelection { get; set; } = () => { };
    }
}
