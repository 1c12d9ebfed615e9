using System;

namespace Evtaria.Modules.EA.Communication
{
	 /// <summary>
	 /// Holds the result of an executed communication service 
	 /// task.<br/>
	 /// This result also determines if the service needs to 
	 /// be re-initialized.
	 /// </summary>
	 public class CommunicationServiceTaskResult
	 {
		  /// <summary>
		  /// Default constructor.
		  /// </summary>
		  public CommunicationServiceTaskResult(Boolean bWasSuccessful)
		  {
				// Whether re-initialization is required follows only from this flag and cannot be
				// set on its own.
				WasSuccessful = bWasSuccessful;
		  }

		  /// <summary>
		  /// Specifies if the task was successfully executed.<br/>
		  /// If that's not the case, it is sufficient to return
		  /// true for <see cref="ReInitializationRequired"/> property.
		  /// </summary>
		  public Boolean WasSuccessful { get; set; }

		  /// <summary>
		  /// If this property is set to true, it indicates that the
		  /// service encountered an error while executing and needs
		  /// to be re-inizialized.<br/>
		  /// Generally, this means that <see cref="ICommunicationService.Uninitialize"/>
		  /// is called first and afterwards <see cref="ICommunicationService.Initialize(Boolean)"/>.<br/>
		  /// When this flag is set, the task is re-tried after the service
		  /// is (hopefully) running again.<br/>
		  /// This can either till the module's main process run as 
		  /// analogy or let the block running.
		  /// </summary>
		  public Boolean ReInitializationRequired { get { return !WasSuccessful; } }
	 }
}
