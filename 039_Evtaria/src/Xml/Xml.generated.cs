/*
 * Codes for XML messages: addressing mode, attachment source, billing, option and system-option
 * bit sets, delivery status and event parameter type. The three [Flags] enums combine bits with |,
 * so for example 0x2 | 0x40 in XMLMessageOptions gives 0x42, which holds NOTIFICATION and UCS2 at
 * once.
 */
using System;

namespace Evtaria.Xml
{
  public enum AddressingModes
  {
    Unicast = 0, // sequential
    Broadcast = 1, // parallel
    Anycast = 2, // serial
  }

  public enum XMLMessageAttachmentMode
  {
    FileUpload = 0,
    SlideshowComposer = 1,
    DynamicContent = 2,
  }

  /// <summary>
  /// With [Flags], ToString lists combined names, so 0x3 prints as
  /// "LongSMSDeductPerCompleteMessage, DeductOnDelivery".
  /// </summary>
  [Flags]
  public enum XMLMessageBillingOptions
  {
    None = 0x0,
    LongSMSDeductPerCompleteMessage = 0x1,
    DeductOnDelivery = 0x2,
  }

  [Flags]
  public enum XMLMessageOptions
  {
    NONE = 0x0,
    DEFERRED = 0x1,
    NOTIFICATION = 0x2,
    DIRECTDISPLAY = 0x4,
    EIGHT_BIT = 0x8,
    UDH = 0x10,
    VSMSC = 0x20,
    UCS2 = 0x40,
    EMS = 0x80,
    UCS2_NO_HEX = 0x100,
    SEND_HTML_BODY = 0x200,
    REPLYPATH = 0x400,
    READNOTIFICATION = 0x800,
    CREATEALERTTICKET = 0x1000,
    BASICMESSAGE = 0x2000,
    SKIP_USER_COMMANDS = 0x4000,
    SkipGeneratePolicy = 0x8000,
    SkipPlugins = 0x10000,
  }

  [Flags]
  public enum XMLMessageSysOptions
  {
    NONE                    = 0x00,
    PRESERVE_SERVICE_FROM   = 0x01,
    REQUEST_STATUS          = 0x02,
    SIGNATURE               = 0x04,
    AUTHENTICATE            = 0x08,
    CHECK_USER_THROUGHPUT   = 0x10,
    KEEPINDEX               = 0x20,
    HAS_SPLIT_PARTS         = 0x40,
    PREVENT_STATUS_RESPONSE = 0x80,
    SEND_RESPONSE_TO_OPPOSITE = 0x100,
    PREVENT_SPLITTING       = 0x200,
    LOG_ONLY                = 0x400,
    JSYS_USE_AGENT          = 0x800,
  }

  /// <summary>
  /// Delivery status codes run from 0 to 13 without gaps. unknown sits at 0, so an unset value
  /// reads as unknown.
  /// </summary>
  public enum XMLUserMessageStatuses
  {
    // DeliveryValues
    unknown = 0,
    none = 1,
    accepted = 2,
    buffered = 3,
    delivered = 4,
    delivered_read = 5,
    executed = 6,
    failed = 7,
    failed_final = 8,
    notdelivered = 9,
    rejected = 10,
    stored = 11,
    transmitted = 12,
    flood_protected = 13,
  }

  /// <summary>
  /// Types 1 to 5 name the kind of value a parameter holds. Undefined is the zero default.
  /// </summary>
  public enum XmlEventParameterTypes
  {
    Undefined = 0,
    String = 1,
    Integer = 2,
    DateTime = 3,
    List = 4,
    Link = 5,
  }
}
