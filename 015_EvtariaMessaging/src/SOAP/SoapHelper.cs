using System;
using System.Reflection;
using System.Web.Services.Configuration;
using System.Web.Services.Protocols;

namespace Evtaria.Messaging.SOAP
{
    /// <summary>
    /// Adds SOAP extensions at run time, for clients whose configuration file does not list them.
    /// </summary>
    public static class SoapHelper
    {
        /// <summary>
        /// Adds the extension type to the web services configuration of this process, once. It
        /// applies to proxies whose type is first used after the call.
        /// </summary>
        public static void RegisterSoapExtension(Type type, int priority, PriorityGroup group)
        {
            if (!type.IsSubclassOf(typeof(SoapExtension)))
                throw new ArgumentException("Type must be derived from SoapExtension.", "type");

            SoapExtensionTypeElementCollection extensionTypes = WebServicesSection.Current.SoapExtensionTypes;
            lock (extensionTypes)
            {
                foreach (SoapExtensionTypeElement element in extensionTypes)
                {
                    if (element.Type == type)
                        return;
                }

                // The loaded configuration is read-only; its flags are cleared so the element can
                // be added.
                SetReadOnlyFlags(extensionTypes, false);
                extensionTypes.Add(new SoapExtensionTypeElement(type, priority, group));
            }
        }

        private static void SetReadOnlyFlags(object target, bool bValue)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.FieldType == typeof(bool) && field.Name.IndexOf("readonly", StringComparison.OrdinalIgnoreCase) >= 0)
                        field.SetValue(target, bValue);
                }
            }
        }
    }
}
