/*
 * Holds one event source template's name, description, error text, file path, mode and
 * TemplatePack, along with a per-instance identifier and a one-line text summary.
 */
using System;
using Evtaria.Web.Services.WebTemplates;


namespace Evtaria.Web.UI.Policies
{
    public class EventSourceTemplate
    {
        public enum Modes
        {
            WaitingForUpload,
            WaitingForInstall,
            Installed,
            Error,
            Installing,
            Uploading
        }

        /// <summary>
        /// A new Guid is generated for each instance and there is no setter, so the ID is fixed
        /// from construction on.
        /// </summary>
        private Guid m_ID = Guid.NewGuid();
        public Guid ID
        {
            get { return m_ID; }
        }

        private string m_strName = String.Empty;
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        private string m_strDescription = String.Empty;
        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        private string m_strErrorDescription = String.Empty;
        public string ErrorDescription
        {
            get { return m_strErrorDescription; }
            set { m_strErrorDescription = value; }
        }

        private string m_strFilePath = String.Empty;
        public string FilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }

        private Modes m_Mode;
        public Modes Mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }

        private TemplatePack m_TemplatePack;
        public TemplatePack TemplatePackObject
        {
            get { return m_TemplatePack; }
            set { m_TemplatePack = value; }
        }

        /// <summary>
        /// Doubled braces emit literal braces, and a null Description prints as empty, e.g. Name
        /// "A", Description null, Mode Installed, FilePath "t.zip" gives "A {Desc: ; Mode:
        /// Installed; Filepath: t.zip;}".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} {{Desc: {1}; Mode: {2}; Filepath: {3};}}",
                this.Name, (this.Description == null) ? String.Empty : this.Description,
                this.Mode.ToString(), this.FilePath);
        }
    }
}
