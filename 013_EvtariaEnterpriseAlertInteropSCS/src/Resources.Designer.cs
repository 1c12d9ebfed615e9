using System.Globalization;
using System.Resources;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Evtaria.EnterpriseAlert.Interop.SCSM75.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ACTIVITY_NAME_FORWARD_EA
        {
            get { return ResourceManager.GetString("ACTIVITY_NAME_FORWARD_EA", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Alarm
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Alarm", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Evtaria_Logo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Evtaria_Logo", resourceCulture); }
        }

        internal static string EVTARIA_MPs_KEYTOKEN
        {
            get { return ResourceManager.GetString("EVTARIA_MPs_KEYTOKEN", resourceCulture); }
        }

        internal static string WIZARD_BUTTON_FINISH
        {
            get { return ResourceManager.GetString("WIZARD_BUTTON_FINISH", resourceCulture); }
        }

        internal static string WIZARD_CREATE_TITLE
        {
            get { return ResourceManager.GetString("WIZARD_CREATE_TITLE", resourceCulture); }
        }

        internal static string WIZARD_WELCOME_TITLE
        {
            get { return ResourceManager.GetString("WIZARD_WELCOME_TITLE", resourceCulture); }
        }
    }
}
