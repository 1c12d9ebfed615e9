/*
 * An exception that carries display data for an error page: a Title, and whether home and back
 * navigation show, in addition to the message. It keeps these values across serialization by
 * writing them in GetObjectData and reading them back in the protected constructor. Test checks
 * that round trip through DataContractSerializer.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

[Serializable]
public class WebPortalException : Exception
{
    public bool HomeNavigationVisible { get; set; }

    public bool BackNavigationVisible { get; set; }

    public string Title { get; set; }

    /// <summary>
    /// Leaves Title null and both navigation flags false.
    /// </summary>
    public WebPortalException() { }

    public WebPortalException(string strMessage) : this(strMessage, false, false) { }

    /// <summary>
    /// Chains to the three-argument constructor with both flags false, then sets Title.
    /// </summary>
    public WebPortalException(string strMessage, string strTitle) : this(strMessage, false, false)
    {
        Title = strTitle;
    }

    public WebPortalException(string strMessage, bool bHomeNavigationVisible, bool bBackNavigationVisible) : base(strMessage)
    {
        HomeNavigationVisible = bHomeNavigationVisible;
        BackNavigationVisible = bBackNavigationVisible;
    }

    /// <summary>
    /// The keys read here must match the ones written in GetObjectData exactly; if a key is
    /// missing, SerializationInfo throws during deserialization.
    /// </summary>
    protected WebPortalException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        if (info != null)
        {
            Title = info.GetString("Title");
            HomeNavigationVisible = info.GetBoolean("HomeNavigationVisible");
            BackNavigationVisible = info.GetBoolean("BackNavigationVisible");
        }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Base data such as the message is written first, then the three extra values under the
        // keys the serialization constructor reads.
        base.GetObjectData(info, context);
        if (info != null)
        {
            info.AddValue("Title", Title);
            info.AddValue("HomeNavigationVisible", HomeNavigationVisible);
            info.AddValue("BackNavigationVisible", BackNavigationVisible);
        }
    }

    public static void Test()
    {
        WebPortalException exception = new WebPortalException();
        exception.Title = "Web portal test";
        exception.HomeNavigationVisible = true;
        exception.BackNavigationVisible = false;

        using (Stream stream = new MemoryStream())
        {
            // DataContractSerializer handles ISerializable types through GetObjectData and the
            // serialization constructor, so this round trip exercises both.
            DataContractSerializer serializer = new DataContractSerializer(typeof(WebPortalException));
            serializer.WriteObject(stream, exception);
            stream.Position = 0L;
            exception = (WebPortalException)serializer.ReadObject(stream);
        }

        if (exception.Title != "Web portal test")
        {
            throw new Exception("Title not equal");
        }
        // HomeNavigationVisible was set to true, unlike its default, so this check fails if the
        // value is dropped during the round trip.
        if (!exception.HomeNavigationVisible)
        {
            throw new Exception("HomeNavigationVisible not equal");
        }
        if (exception.BackNavigationVisible)
        {
            throw new Exception("BackNavigationVisible not equal");
        }
    }
}
