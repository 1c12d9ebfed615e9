using System;
using System.Configuration;

namespace Evtaria.Web
{
    /// <summary>
    /// Section "SharedWebConfig/IE6ResourcesImagesFolder" of the web.config: the folder that holds
    /// the images the portal serves to old browsers in place of the embedded resources.
    /// </summary>
    public class SharedWebConfig : ConfigurationSection
    {
        [ConfigurationProperty("ResourcesImagesFolder")]
        public string ResourcesImagesFolder
        {
            get { return (string)this["ResourcesImagesFolder"]; }
        }
    }
}
