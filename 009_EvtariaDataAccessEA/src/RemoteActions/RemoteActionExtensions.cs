/*
 * Maps database remote-action entities into RemoteActionInfo models. ToRemoteActionInfo first asks
 * GetStatusDetails for a combined status and description, then builds each parameter through
 * ToRemoteActionParameterInfo. Integer and string columns become enums through
 * EnumHelper.ParseToEnum, and each call passes a fallback value. Missing navigation properties are
 * tolerated through null-conditional access and come out as null fields.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using System.Data;
using System.Linq;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;


namespace Evtaria.DataAccess.EA.RemoteActions
{
    public static class RemoteActionExtensions
    {
        /// <summary>
        /// Converts the remote action to the remote action info.
        /// </summary>
        /// <param name="action">The remote action.</param>
        /// <returns>The remote action info</returns>
        public static RemoteActionInfo ToRemoteActionInfo(this RemoteAction action)
        {
            // Item1 and Item2 of this pair fill Status and StatusDescription below, so both come
            // from one decision.
            var statusInfo = action.GetStatusDetails();
            return new RemoteActionInfo
            {
                Id = action.ID,
                Created = action.Created,
                CreatedBy = action.CreatedBy,
                CreatedByProfName = action.CreatedByProfName,
                ActionDefinitionID = action.ActionDefinitionID,
                Type = EnumHelper.ParseToEnum<RemoteActionTypes>(action.RemoteActionDefinition?.Type, default(RemoteActionTypes)),
                ExecutorType = EnumHelper.ParseToEnum<RemoteActionExecutorTypes>(action.ExecutorType, default(RemoteActionExecutorTypes)),
                DashboardOptions = EnumHelper.ParseToEnum<RemoteActionDashboardOptions>(action.DashboardOptions, default(RemoteActionDashboardOptions)),
                Description = action.Description,
                Name = action.Name,
                Options = EnumHelper.ParseToEnum<RemoteActionOptions>(action.Options, default(RemoteActionOptions)),
                Parameters = action.RemoteActionParameters?.Select(p => p.ToRemoteActionParameterInfo()).ToList(),
                ServerID = action.ServerID,
                Status = statusInfo.Item1,
                StatusDescription = statusInfo.Item2
            };
        }

        /// <summary>
        /// Gets the details of the last status.
        /// </summary>
        /// <param name="action">The remote action.</param>
        /// <returns>The status and its description.</returns>
        public static (RemoteActionStatus, string) GetStatusDetails(this RemoteAction action)
        {
            // Invalid is the fallback, so an action status that does not map to the enum counts as
            // Invalid.
            var status = EnumHelper.ParseToEnum(action.Status.ToString(), RemoteActionStatus.Invalid);
            // When RemoteActionDefinition is null, the null-conditional chain yields a null
            // string, with Invalid passed as the fallback.
            var actionDefinitionStatus = EnumHelper.ParseToEnum(action.RemoteActionDefinition?.Status.ToString(), RemoteActionStatus.Invalid);
            var lastStatus = status;
            // An Invalid definition overrides a valid action status. For example, an action status
            // that parses to a valid value under a definition whose status is Invalid yields
            // Invalid.
            if (status == RemoteActionStatus.Invalid || actionDefinitionStatus == RemoteActionStatus.Invalid)
            {
                lastStatus = RemoteActionStatus.Invalid;
            }
            else if (status == RemoteActionStatus.Invalid || actionDefinitionStatus == RemoteActionStatus.Invalid)
            {
                lastStatus = RemoteActionStatus.Invalid;
            }

            var actionDescription = action.StatusDescription;
            // lastStatus differs from status only when it was forced to Invalid, so the stored
            // description is replaced by "Invalid" in that case. A null or empty stored
            // description is returned unchanged.
            if (lastStatus != status && !string.IsNullOrEmpty(actionDescription))
            {
                actionDescription = lastStatus.ToString();
            }

            return (lastStatus, actionDescription);
        }

        /// <summary>
        /// Converts the remote action definition parameter to the remote action definition parameter info.
        /// </summary>
        /// <param name="parameter">The remote action definition parameter.</param>
        /// <returns>The remote action definition parameter info.</returns>
        public static RemoteActionParameterInfo ToRemoteActionParameterInfo(this RemoteActionParameter parameter)
        {
            // Values is stored as one semicolon-separated string. For example, "a;;b;" becomes
            // ["a", "b"] because empty entries are dropped, and a null string stays null. Type and
            // Order come from the linked definition parameter and fall back to the enum default or
            // null when that link is missing.
            return new RemoteActionParameterInfo
            {
                Id = parameter.ID,
                ActionId = parameter.ActionID,
                ActionDefinitionParameterId = parameter.ActionDefinitionParameterID,
                Name = parameter.Name,
                DisplayName = parameter.DisplayName,
                Type = EnumHelper.ParseToEnum<RemoteParameterTypes>((int?)parameter.RemoteActionDefinitionParameter?.Type, default(RemoteParameterTypes)),
                DefaultValue = parameter.DefaultValue,
                Values = parameter.Values?.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries),
                Options = EnumHelper.ParseToEnum<RemoteParameterOptions>(parameter.Options, default(RemoteParameterOptions)),
                Order = parameter.RemoteActionDefinitionParameter?.Order
            };
        }
    }
}
