// Stands in for the activity contract of the System Center Orchestrator Integration Pack SDK
// (Microsoft.SystemCenter.Orchestrator.Integration): the attributes and interfaces an integration
// pack's activities are declared and run through. The runbook server that designs and runs them
// is not part of this code; it is whoever implements the request, response and designer.
using System;
using System.Collections.Generic;

namespace Microsoft.SystemCenter.Orchestrator.Integration
{
    /// <summary>An activity: the runbook server asks it for its inputs, then runs it.</summary>
    public interface IActivity
    {
        void Design(IActivityDesigner designer);
        void Execute(IActivityRequest request, IActivityResponse response);
    }

    /// <summary>Collects the inputs an activity declares.</summary>
    public interface IActivityDesigner
    {
        ActivityInputDesigner AddInput(string name);
    }

    /// <summary>One declared input.</summary>
    public class ActivityInputDesigner
    {
        public ActivityInputDesigner(string name)
        {
            Name = name;
            Required = true;
        }

        public string Name { get; private set; }

        public bool Required { get; private set; }

        /// <summary>The values the designer offers to pick from.</summary>
        public string[] ListValues { get; private set; }

        public ActivityInputDesigner WithListBrowser(string[] values)
        {
            ListValues = values;
            return this;
        }

        public ActivityInputDesigner NotRequired()
        {
            Required = false;
            return this;
        }
    }

    /// <summary>The input values of one run.</summary>
    public interface IActivityRequest
    {
        InputCollection Inputs { get; }
    }

    /// <summary>Input values by name; a name the run doesn't hold reads as an empty value.</summary>
    public class InputCollection
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public RuntimeValue this[string name]
        {
            get
            {
                string value;
                return new RuntimeValue(m_values.TryGetValue(name, out value) ? value : string.Empty);
            }
            set
            {
                m_values[name] = value == null ? null : value.ToString();
            }
        }
    }

    /// <summary>A value handed to an activity.</summary>
    public class RuntimeValue
    {
        private readonly string m_value;

        public RuntimeValue(string value)
        {
            m_value = value;
        }

        public override string ToString()
        {
            return m_value ?? string.Empty;
        }
    }

    /// <summary>What a run reports back to the runbook server.</summary>
    public interface IActivityResponse
    {
        void ReportErrorEvent(string summary, string details);
        void LogErrorMessage(string message);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public ActivityAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string Description { get; set; }
        public bool ShowFilters { get; set; }
        public bool ShowInputs { get; set; }
    }

    /// <summary>Marks a class whose inputs make up a shared configuration (a connection).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityDataAttribute : Attribute
    {
        public ActivityDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>Marks an activity property the runbook server fills from a shared configuration.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ActivityConfigurationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ActivityInputAttribute : Attribute
    {
        public ActivityInputAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public object Default { get; set; }
        public bool Optional { get; set; }
    }
}
