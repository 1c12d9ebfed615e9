using Evtaria.Common.Text;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.AccessControl;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.StatisticControls;
using Evtaria.Web.UI.Roles;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

/// <summary>
/// Wraps a value together with the event parameter or composition it came from, and converts
/// implicitly to and from the bare value.
/// </summary>
public class XSLTransformItem<T>
{
    /// <summary>
    /// Checks if this value is a EventParameter
    /// </summary>
    public bool IsEventParameter { get { return this.EventParameter != null && this.Composition == null; } }

    /// <summary>
    /// The assotiated parameter
    /// </summary>
    public EventParameter EventParameter { get; set; }

    /// <summary>
    /// The assotiated value
    /// </summary>
    public T Value { get; set; }

    /// <summary>
    /// Checks if this value is a composition parameter
    /// </summary>
    public bool IsParameterComposition { get { return this.Composition != null; } }

    /// <summary>
    /// This is a list of UI.CompositionParts that constitute a composition parameter
    /// </summary>
    public List<CompositionContentPart> Composition { get; set; }

    /// <summary>
    /// A null wrapper converts to default(T), so callers never get a NullReferenceException from
    /// the implicit cast.
    /// </summary>
    public static implicit operator T(XSLTransformItem<T> value)
    {
        if (value == null) return default(T);
        return value.Value;
    }

    /// <summary>
    /// Wrapping a bare value leaves EventParameter and Composition null, so both IsEventParameter
    /// and IsParameterComposition report false.
    /// </summary>
    public static implicit operator XSLTransformItem<T>(T value)
    {
        return new XSLTransformItem<T>() { Value = value };
    }
}

/// <summary>
/// Display row for broadcast figures; the texts are preformatted strings and NumberValue stays null
/// when there is no numeric figure.
/// </summary>
public class BroadcastData
{
    public string DisplayText { get; set; }

    public string DisplayDescription { get; set; }

    public string DisplayPercent { get; set; }

    public string DisplayTotal { get; set; }

    public int? NumberValue { get; set; }

    public BroadcastRequirements Type { get; set; }
}
