using System.Collections.Specialized;
using System.Web.UI;
using Evtaria.Web.UI.Controls;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// A postback that leaves the slider's value alone keeps it and raises no change.
    /// </summary>
    public class SliderControlTests
    {
        [Fact]
        public void SliderOnThePageKeepsItsPostedValue()
        {
            Page page = new Page();
            SliderControl slider = new SliderControl() { ID = "level", Value = "5" };
            page.Controls.Add(slider);

            bool bChanged = slider.LoadPostData("level", new NameValueCollection() { { "level_value", "5" } });

            Assert.False(bChanged);
            Assert.Equal("5", slider.Value);
        }

        [Fact]
        public void DisabledSliderKeepsItsValueWhenNothingIsPosted()
        {
            Page page = new Page();
            SliderControl slider = new SliderControl() { ID = "level", Value = "5", Enabled = false };
            page.Controls.Add(slider);

            bool bChanged = slider.LoadPostData("level", new NameValueCollection());

            Assert.False(bChanged);
            Assert.Equal("5", slider.Value);
        }
    }
}
