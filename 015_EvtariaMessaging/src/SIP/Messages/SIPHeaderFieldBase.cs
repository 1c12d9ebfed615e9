using System;

namespace Evtaria.Messaging.SIP.Messages
{
  /// <summary>
  /// Base for typed header fields. Each keeps the raw SIPHeaderField it was parsed from or built
  /// into, so output reuses that object rather than starting anew.
  /// </summary>
  public abstract class SIPHeaderFieldBase
  {

    #region - Properties -

    /// <summary>
    /// Gets the name of the header field in standardized case (e. g. Call-ID).
    /// </summary>
    public string Name { get; protected set; }

    private SIPHeaderField HeaderFieldInternal { get; set; }

    #endregion

    #region - Protected Methods -

    /// <summary>
    /// Constructor for a new empty specific header field.
    /// </summary>
    protected SIPHeaderFieldBase()
    {
    }

    /// <summary>
    /// Constructor for a new empty specific header field.
    /// </summary>
    protected SIPHeaderFieldBase(string strName)
    {
      Name = strName;
    }

    /// <summary>
    /// Parses the string provided by counterpart to build a SIP header field.
    /// </summary>
    protected abstract void ParseInternal(SIPHeaderField headerField);

    protected abstract void UpdateHeaderField(SIPHeaderField headerField);
    #endregion

    #region - Public Methods -


    public SIPHeaderField GetHeaderField()
    {
      // Created lazily on first output when Parse was never called; named after Name, which stays
      // null if the parameterless constructor was used.
      if (HeaderFieldInternal == null)
        HeaderFieldInternal = new SIPHeaderField(Name);

      // Refreshed on every call, so edits to the typed properties appear in the returned field.
      UpdateHeaderField(HeaderFieldInternal);

      return HeaderFieldInternal;
    }

    public void Parse(SIPHeaderField headerField)
    {
      // Stored before parsing so a later GetHeaderField updates this same instance.
      HeaderFieldInternal = headerField;

      ParseInternal(headerField);
    }


    #endregion
    #region Object Methods

    public override string ToString()
    {
      return this.GetHeaderField().ToString();
    }

    public virtual string GetValueAndParameters()
    {
      return GetHeaderField().ValueAndParameters;
    }

    public virtual string GetValue()
    {
      return GetHeaderField().Value;
    }

    #endregion
  }
}
