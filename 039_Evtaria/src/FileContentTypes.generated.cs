/*
 * Content kinds for stored files, numbered 0 to 11 without gaps. UndefinedFileType is the zero
 * default that an unset value takes.
 */
namespace Evtaria
{
  public enum FileContentTypes
  {
    UndefinedFileType = 0,
    AttachmentAlert = 1,
    AttachmentInternalTicket = 2,
    AttachmentInboundMessage = 3,
    AttachmentOutboundMessage = 4,
    AttachmentEAEvent = 5,
    AttachmentPolicy = 6,
    PdfExport = 7,
    ScriptLogFile = 8,
    AttachmentAnnotation = 9,
    UserPhoto = 10,
    Html = 11,
  }
}
