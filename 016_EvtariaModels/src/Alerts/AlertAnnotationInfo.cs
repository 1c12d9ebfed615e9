/*
 * Plain holder tying a message, its creation date, an integer Options value and a user entity to
 * an alert through AlertId.
 */
using System;

namespace Evtaria.Models.Alerts
{
    public class AlertAnnotationInfo
    {
        public int Id { get; set; }
        public int AlertId { get; set; }
        public string Message { get; set; }
        public DateTime CreationDate { get; set; }
        public int Options { get; set; }
        public Entity UserEntity { get; set; }
    }
}
