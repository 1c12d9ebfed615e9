// Stands in for the designer part of the .NET Framework's Windows Workflow Foundation 3
// (System.Workflow.ComponentModel.Design), which Mono ships as an empty assembly. There is no
// workflow designer here: themes keep their colours, designers their image and size.
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace System.Workflow.ComponentModel.Design
{
    public class WorkflowTheme
    {
    }

    public class ActivityDesignerTheme
    {
        public ActivityDesignerTheme(WorkflowTheme theme)
        {
            ContainingTheme = theme;
        }

        public WorkflowTheme ContainingTheme { get; private set; }

        public virtual void Initialize()
        {
            BackColorStart = Color.White;
            BackColorEnd = Color.Empty;
            BorderColor = Color.Black;
            BackgroundStyle = LinearGradientMode.Horizontal;
            ForeColor = Color.Black;
        }

        public virtual Color BackColorStart { get; set; }
        public virtual Color BackColorEnd { get; set; }
        public virtual Color BorderColor { get; set; }
        public virtual LinearGradientMode BackgroundStyle { get; set; }
        public virtual Color ForeColor { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ActivityDesignerThemeAttribute : Attribute
    {
        public ActivityDesignerThemeAttribute(Type designerThemeType)
        {
            DesignerThemeType = designerThemeType;
        }

        public Type DesignerThemeType { get; private set; }
    }

    public class ActivityDesigner
    {
        public virtual Image Image { get; protected set; }

        public virtual Size Size { get; set; }
    }

    [Serializable]
    public class ActivityToolboxItem : ToolboxItem
    {
        public ActivityToolboxItem()
        {
        }

        public ActivityToolboxItem(Type type)
            : base(type)
        {
        }

        protected ActivityToolboxItem(SerializationInfo info, StreamingContext context)
        {
            Deserialize(info, context);
        }
    }
}

namespace System.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// Names the .xoml markup a workflow class was generated from and the markup's hash.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class WorkflowMarkupSourceAttribute : Attribute
    {
        public WorkflowMarkupSourceAttribute(string fileName, string md5Digest)
        {
            FileName = fileName;
            MD5Digest = md5Digest;
        }

        public string FileName { get; private set; }
        public string MD5Digest { get; private set; }
    }
}
