#pragma warning disable 1591

public partial class OnCallRotationDetails {
}
