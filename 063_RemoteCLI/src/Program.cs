using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;

using RemoteCLI.Evtaria.EAWebService.EventProviderAPI;
using RemoteCLI.CommandParameters;

namespace RemoteCLI
{
	class Program
	{
		/// <summary>
		/// The exit code is the value returned by the command. Negative values are errors, or the
		/// alarm statuses in the ALERT_DECLINED..ALERT_ERROR range.
		/// </summary>
		static int Main(string[] args)
		{
			// This check is not good, but else the user is confused when getting a wsdl error
			if (!File.Exists(Assembly.GetEntryAssembly().GetName().Name + ".exe.config"))
			{
				Console.WriteLine(StringTable.CONFIGURATION_NOT_FOUND);
				return (int)ExitCodes.ERROR_CONFIGURATION;
			}

			String config = File.ReadAllText(Assembly.GetEntryAssembly().GetName().Name + ".exe.config");
			// These are plain substring checks for the endpoint, settings section and URL key.
			// They do not validate the structure.
			if (!config.Contains("EventProviderAPIWSSoap") || !config.Contains("RemoteCLI") || !config.Contains("EAWebServiceURL"))
			{
				Console.WriteLine(StringTable.CONFIGURATION_INVALID);
				return (int)ExitCodes.ERROR_CONFIGURATION;
			}

			int nResult;
			try
			{
				CommandParser parser;
				parser = new CommandParser();
				nResult = parser.ParseInput(args);
                Console.WriteLine(GetAdditionalText(parser.Request, nResult, parser.Synchronized));
            }
			catch (Exception ex)
			{
				ErrorHelper.WriteError(ex);
				nResult = (int)ExitCodes.ERROR_UNKNOWN;
				// Only this path prints the bare code.
				Console.WriteLine(nResult);
			}

            return nResult;
		}

        private static string GetAdditionalText(CommandParser.Commands request, int nResult, bool synchronized)
        {
            if (nResult >= 0) // no error occurred
            {
                switch (request)
                {
                    case CommandParser.Commands.REGISTER:
                        return string.Format("{0} (ProviderID: {1})", StringTable.SUCCESSFUL, nResult);
                    case CommandParser.Commands.RAISE:
                        if (synchronized)
                        {
                            // A synchronous raise returns a status rather than an event id, so it
                            // is formatted like GETSTATUS.
                            goto case CommandParser.Commands.GETSTATUS; // in this case result is the status
                        }
                        else
                        {
                            return string.Format("{0} (EventID: {1})", StringTable.SUCCESSFUL, nResult);
                        }
                    case CommandParser.Commands.GETSTATUS: // return formatted alarm/event status
                        return string.Format("{0} (Status: {1} ({2}))", StringTable.SUCCESSFUL, nResult, (ExitCodes)nResult);
                    default:
                        return StringTable.SUCCESSFUL;
                }
            }
            else
            {
                ExitCodes exit = (ExitCodes)nResult;
                // This range check depends on the enum order, with ALERT_DECLINED below
                // ALERT_ERROR. Codes in the range are reported as an alarm status labelled
                // successful, not as an error.
                if (exit >= ExitCodes.ALERT_DECLINED && exit <= ExitCodes.ALERT_ERROR)
                {
                    return string.Format("{0} (AlarmStatus: {1} ({2}))", StringTable.SUCCESSFUL, nResult, (ExitCodes)nResult);
                }
                else
                {
                    return string.Format("Error (ErrorCode: {0})", nResult);
                }
            }
        }
    }
}
