namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The runtime status of an e-mail service; EmailSubService.SetStatus turns each into a
	/// service health and a status text of the string table.
	/// </summary>
	public enum ServiceStatuses
	{
		None,
		Unitialized,
		Inactive,
		Starting,
		OK,
		ReadingEmails,
		UnknownError,
		ConnectionError,
		AuthenticationError,
		InvalidServerUri,
		ResponseTimeoutError,
		FolderNotFound,
		ErrorOpeningPort,
		ErrorReadingEmails,
		ErrorSubscribing,
		ErrorSubscription,
		ErrorAutoDiscover,
		ErrorUnknownMailAddress,
		ErrorDBAccess,
		AzureADApplicationNotFound,
		InvalidAppCredentials,
		AppCredentialsRequired,
		AuthMethodNotSupported,
		SendingAndReceivingOff
	}
}
