using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using Evtaria.Common.Collections;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Common
{
    public class CollectionsTests
    {
        [Fact]
        public void EntriesCountAsMissingOnceTheirCachingTimeHasPassed()
        {
            var cache = new KeyValueCache<int, string>(TimeSpan.FromMilliseconds(300));
            cache[1] = "one";
            cache.Add(2, "two");
            var list = new ListCache<string>(TimeSpan.FromMilliseconds(300));
            list.Add("item");
            Assert.Equal(new[] { "item" }, list);

            Assert.Equal("one", cache[1]);
            Assert.True(cache.ContainsKey(2));
            Assert.Equal(new[] { 1, 2 }, cache.Select(kv => kv.Key).OrderBy(k => k));
            Assert.Throws<ArgumentException>(() => cache.Add(2, "again"));

            Thread.Sleep(400);

            // The miss gives default instead of throwing, and expired entries leave every view.
            Assert.Null(cache[1]);
            string strValue;
            Assert.False(cache.TryGetValue(2, out strValue));
            Assert.Empty(cache.Values);
            Assert.Empty(list);

            // An expired key takes a new entry through Add.
            cache.Add(2, "new");
            Assert.Equal("new", cache[2]);
        }

        [Fact]
        public void KeyValueListReadsBackFromItsEntriesAlone()
        {
            // A KEYVALUELIST setting stores only the entries and wraps them in <dictionary> to read.
            var dict = new Dictionary<string, string> { { "a", "1" }, { "b", "2" } };
            var doc = new XmlDocument();
            doc.LoadXml(XmlObjectSerializer.GetObjectXmlString(new SerializableDictionary<string, string>(dict)));

            var read = XmlObjectSerializer.GetObjectFromXmlString<SerializableDictionary<string, string>>("<dictionary>" + doc.DocumentElement.InnerXml + "</dictionary>");

            Assert.Equal(dict, read);
        }
    }
}
