/*
 * Builds single-line diagnostic text for principal contexts and for user, group and generic
 * principals. Each overload returns a fixed message for null input. Otherwise it collects only the
 * properties that carry a value as "Label: value" pieces, joins them with " | " and puts a kind
 * label in front. The compile-time type of the receiver picks the overload, so a group held in a
 * Principal variable gets the shorter generic text, without scope or security flag.
 */
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;

namespace Evtaria.ActiveDirectory.Models
{
    internal static class LoggingExtensions
    {
        /// <summary>
        /// Context type and options are always written. Server, container, name and user name
        /// appear only when they are not blank, and no password is read.
        /// </summary>
        internal static string ToLogString(this PrincipalContext context)
        {
            if (context == null)
            {
                return "Principal context is null.";
            }
            
            var parameter = new List<string>();
            parameter.Add($"Type: {context.ContextType}");

            // Reading ConnectedServer has its own try block. Any exception there becomes a
            // placeholder entry, so the remaining properties are still added and the text is still
            // returned.
            try
            {
                if (!string.IsNullOrWhiteSpace(context.ConnectedServer))
                {
                    parameter.Add($"Connected Server: {context.ConnectedServer}");
                }
            }
            catch
            {
                parameter.Add($"Connected Server: Error while resolving connected server.");
            }

            if (!string.IsNullOrWhiteSpace(context.Container))
            {
                parameter.Add($"Container: {context.Container}");
            }

            if (!string.IsNullOrWhiteSpace(context.Name))
            {
                parameter.Add($"Name: {context.Name}");
            }

            if (!string.IsNullOrWhiteSpace(context.UserName))
            {
                parameter.Add($"User name: {context.UserName}");
            }

            parameter.Add($"Options: {context.Options}");

            // For a context with only a container set, the result has the form "Principal context
            // - Type: Domain | Container: ... | Options: ...", in the order the entries were
            // added.
            var strParameters = string.Join(" | ", parameter.ToArray());
            return $"Principal context - {strParameters}";
        }

        /// <summary>
        /// Adds group scope and the security flag to the fields the generic overload writes. For
        /// example, a global security group named Sales with no Guid or DN yields "Group principal
        /// - Name: Sales | Scope: Global | Is security group: True".
        /// </summary>
        internal static string ToLogString(this GroupPrincipal groupPrincipal)
        {
            if (groupPrincipal == null)
            {
                return "Group principal is null.";
            }
            
            var parameter = new List<string>();

            if (!string.IsNullOrWhiteSpace(groupPrincipal.Name))
            {
                parameter.Add($"Name: {groupPrincipal.Name}");
            }

            // Nullable values such as Guid, GroupScope and IsSecurityGroup are written only when
            // set, so a principal that has not been saved yields fewer entries.
            if (groupPrincipal.Guid.HasValue)
            {
                parameter.Add($"Guid: {groupPrincipal.Guid}");
            }

            if (!string.IsNullOrWhiteSpace(groupPrincipal.DistinguishedName))
            {
                parameter.Add($"DN: {groupPrincipal.DistinguishedName}");
            }

            if (!string.IsNullOrWhiteSpace(groupPrincipal.StructuralObjectClass))
            {
                parameter.Add($"Object class: {groupPrincipal.StructuralObjectClass}");
            }

            if (groupPrincipal.GroupScope.HasValue)
            {
                parameter.Add($"Scope: {groupPrincipal.GroupScope.Value}");
            }

            if (groupPrincipal.IsSecurityGroup.HasValue)
            {
                parameter.Add($"Is security group: {groupPrincipal.IsSecurityGroup.Value}");
            }

            // If no property has a value, the list is empty and the result is the prefix "Group
            // principal - " with nothing after it.
            var strParameters = string.Join(" | ", parameter.ToArray());
            return $"Group principal - {strParameters}";
        }

        /// <summary>
        /// Writes the same four fields as the generic overload and differs only in the prefix.
        /// </summary>
        internal static string ToLogString(this UserPrincipal userPrincipal)
        {
            if (userPrincipal == null)
            {
                return "User principal is null.";
            }
            
            var parameter = new List<string>();

            if (!string.IsNullOrWhiteSpace(userPrincipal.Name))
            {
                parameter.Add($"Name: {userPrincipal.Name}");
            }

            if (userPrincipal.Guid.HasValue)
            {
                parameter.Add($"Guid: {userPrincipal.Guid}");
            }

            if (!string.IsNullOrWhiteSpace(userPrincipal.DistinguishedName))
            {
                parameter.Add($"DN: {userPrincipal.DistinguishedName}");
            }

            if (!string.IsNullOrWhiteSpace(userPrincipal.StructuralObjectClass))
            {
                parameter.Add($"Object class: {userPrincipal.StructuralObjectClass}");
            }

            var strParameters = string.Join(" | ", parameter.ToArray());
            return $"User principal - {strParameters}";
        }

        /// <summary>
        /// Fallback for any other principal type, and for principals held in a variable typed as
        /// Principal.
        /// </summary>
        internal static string ToLogString(this Principal principal)
        {
            if (principal == null)
            {
                return "Principal principal is null.";
            }
            
            var parameter = new List<string>();

            if (!string.IsNullOrWhiteSpace(principal.Name))
            {
                parameter.Add($"Name: {principal.Name}");
            }

            if (principal.Guid.HasValue)
            {
                parameter.Add($"Guid: {principal.Guid}");
            }

            if (!string.IsNullOrWhiteSpace(principal.DistinguishedName))
            {
                parameter.Add($"DN: {principal.DistinguishedName}");
            }

            if (!string.IsNullOrWhiteSpace(principal.StructuralObjectClass))
            {
                parameter.Add($"Object class: {principal.StructuralObjectClass}");
            }

            var strParameters = string.Join(" | ", parameter.ToArray());
            return $"Principal - {strParameters}";
        }
    }
}
