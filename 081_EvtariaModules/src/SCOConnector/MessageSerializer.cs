namespace Evtaria.Modules.SCOConnector
{
}
