/*
 * Campaign progress and result codes: 0 means success, -1 a generic error, 1000-range values
 * processing steps, 4000 and above failures, 4500-range billing failures.
 */
namespace Evtaria.Common.Definitions.Bulk
{
    public enum CampaignStatusCodes
    {
        OK = 0,
        Error = -1,
        PreparingCampaign = 1000,
        CalculatingCampaignCosts = 1010,
        AllocatingCampaignCosts = 1020,
        FinishingCampaign = 1100,
        ChargingCampaignCosts = 1110,
        CommittingCampaignCosts = 1120,
        InternalError = 4000,
        BillingError = 4500,
        NoMatchingPrice = 4510,
        NotEnoughCredits = 4520,
        NotEnoughPackageMessages = 4530
    }
}
