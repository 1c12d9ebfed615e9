/*
 * Holds the three lists of composition parts for a message subject, its body and its attachments.
 */
using System.Collections.Generic;

using Evtaria.Web.UI;

  public class CompositionContent
  {
    public List<CompositionContentPart> SubjectContent { get; set; }
    public List<CompositionContentPart> BodyContent { get; set; }
    public List<CompositionContentPart> AttachmentsContent { get; set; }
  }
