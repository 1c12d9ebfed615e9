#pragma warning disable 1591

public partial class OnCallRotationDetails {

    protected global::Evtaria.Web.UI.OnCall.OnCallRotationDataServer IEDataServer;
}
