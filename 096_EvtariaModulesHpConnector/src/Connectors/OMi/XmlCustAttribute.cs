/*
 * Custom attribute carrying a single Name string, set through its constructor.
 */
using System;

namespace Evtaria.Modules.HpConnector.Connectors.OMi {
  public class XmlCustAttribute : Attribute {
    public string Name { get; set; }

    public XmlCustAttribute(string strName) {
      Name = strName;
    }
  }
}
