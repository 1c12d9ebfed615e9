using System;

using Evtaria.MessageQueuing.MSMQ;

namespace Evtaria.Modules.CommandLineClient
{
	/// <summary>
	/// Entry point. It prints either the parse error or help text, or the outcome of one
	/// send-and-wait round.
	/// </summary>
	class CommandLineClient
	{
		static void Main(string[] args)
		{
            CmdLineParser parser = new CmdLineParser();
            string strError = "";

            //Parse arguments
            Message msg = parser.Parse(args, out strError);
            if(msg == null)
            {
                Console.WriteLine(strError);
                return;
            }
            //Send message
            QueueManager qm = new QueueManager( msg );
   
            Console.WriteLine( qm.SendMessage() );

            // Under Mono, System.Messaging's RabbitMQ provider keeps its pooled AMQP connections
            // in the foreground, so the process ends here, as it does on Windows.
            if (Type.GetType("Mono.Runtime") != null)
                Environment.Exit(0);
		}
	}
}
