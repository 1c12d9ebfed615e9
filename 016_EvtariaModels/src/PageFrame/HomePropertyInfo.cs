/*
 * One home property entry: a typed label, value and link with a priority and option flags. It is
 * binary-serializable only, with no data contract.
 */
using System;

namespace Evtaria.Models.PageFrame
{
    [Serializable]
    public class HomePropertyInfo
    {
        public int ID { get; set; }
        public HomePropertyTypes PropertyType { get; set; }
        public String Label { get; set; }
        public String Value { get; set; }
        public String Uri { get; set; }
        public int Priority { get; set; }
        public HomePropertyOptions Options { get; set; }
    }
}
