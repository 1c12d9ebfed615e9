/*
 * Holds a template pack's name, description, web handler and web requester settings, and stores
 * them as manifest.xml inside a pack directory. Save(string) and Load both make the directory end
 * with a separator, record it on the instance, and derive the manifest path from it. Save() writes
 * to whatever directory was last recorded, so before either call the manifest path is null.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Evtaria.Xml;

namespace Evtaria.Web.Services.WebTemplates
{
  #region Web Requester
  public class WebRequester
  {
    string m_strName;

    string m_strTargetURI;

    /// <summary>
    /// Starts at 60 until a value is assigned.
    /// </summary>
    int m_nRequestTimeout = 60;

    int m_nResendAttempts;

    public WebRequester()
    { }

    public string Name
    {
      get { return m_strName; }
      set { m_strName = value; }
    }

    public string TargetURI
    {
      get { return m_strTargetURI; }
      set { m_strTargetURI = value; }
    }

    public int RequestTimeout
    {
      get { return m_nRequestTimeout; }
      set { m_nRequestTimeout = value; }
    }

    public int ResendAttempts
    {
      get { return m_nResendAttempts; }
      set { m_nResendAttempts = value; }
    }
  }
  #endregion

  public class TemplatePack
  {
    string m_strTemplatePackDirectory;

    string m_strName;

    string m_strDescription;

    WebHandler m_WebHandler;

    WebRequester m_WebRequester;

    public string Name
    {
      get { return m_strName; }
      set { m_strName = value; }
    }

    public string Description
    {
      get { return m_strDescription; }
      set { m_strDescription = value; }
    }

    public WebHandler WebHandler
    {
      get { return m_WebHandler; }
      set { m_WebHandler = value; }
    }

    public WebRequester WebRequester
    {
      get { return m_WebRequester; }
      set { m_WebRequester = value; }
    }

    /// <summary>
    /// XmlIgnore keeps the directory out of the manifest, so it is known only from Save(string) or
    /// Load.
    /// </summary>
    [XmlIgnore]
    public string TemplatePackDirectory
    {
      get { return m_strTemplatePackDirectory; }
    }

    [XmlIgnore]
    public string ManifestFile
    {
      get
      {
        return GetManifestFile(this.TemplatePackDirectory);
      }
    }

    public void Save(string strDirectory)
    {
      // Needed because GetManifestFile just concatenates: with a "/" separator, "packs/a" becomes
      // "packs/a/manifest.xml" rather than "packs/amanifest.xml".
      if (!strDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
        strDirectory += Path.DirectorySeparatorChar;

      m_strTemplatePackDirectory = strDirectory;
      this.Save();
    }

    public void Save()
    {
      XmlObjectSerializer.WriteObjectToXmlFile(this.ManifestFile, this);
    }

    public static TemplatePack Load(string strDirectory)
    {
      if (!strDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
        strDirectory += Path.DirectorySeparatorChar;

      TemplatePack tp = (TemplatePack)XmlObjectSerializer.GetObjectFromXmlFile(GetManifestFile(strDirectory), typeof(TemplatePack));
      // Set after deserialization, since the directory has no setter and is not stored in the XML.
      tp.m_strTemplatePackDirectory = strDirectory;
      return tp;
    }

    public static string GetManifestFile(string strDirectory)
    {
      // A null directory, as on a pack not yet saved or loaded, gives a null path instead of an
      // exception.
      if (strDirectory == null)
        return null;

      return strDirectory + "manifest.xml";
    }
  }
}
