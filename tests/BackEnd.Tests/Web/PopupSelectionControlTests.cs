using System.Collections.Specialized;
using Evtaria.Common.Definitions;
using Evtaria.Web.UI.Controls.PopupSelection;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The Messenger offers each media channel as an item whose value is the media type's text and
    /// whose tag is the media type; a posted choice selects the item of its value.
    /// </summary>
    public class PopupSelectionControlTests
    {
        [Fact]
        public void PostedMediaChannelSelectsItsOwnMediaType()
        {
            PopupSelectionControl channels = new PopupSelectionControl() { ID = "channels" };
            foreach (MediaType item in new MediaType[] { new MediaType(MediaType.MediaTypes.Sms), new MediaType(MediaType.MediaTypes.Email) })
            {
                TreeListItem mediaItem = new TreeListItem(item.Type.ToString(), item.ToString(), true, "");
                mediaItem.Tag = item;
                channels.Items.Add(mediaItem);
            }

            channels.LoadPostData("channels", new NameValueCollection() { { "channels", channels.Items[1].Value } });

            Assert.Equal(MediaType.MediaTypes.Email, ((MediaType)channels.SelectedItem.Tag).Type);
        }
    }
}
