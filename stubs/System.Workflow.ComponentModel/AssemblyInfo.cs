// Stands in for the .NET Framework's Windows Workflow Foundation 3: the runtime stand-in starts
// activities through the execution context.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("System.Workflow.Runtime")]
