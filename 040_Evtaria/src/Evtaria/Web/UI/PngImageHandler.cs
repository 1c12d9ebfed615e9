/*
 * Serves requested PNG files and sets one-day public caching on each response. Requests from IE 6
 * are sent to a GIF counterpart: a redirect when that GIF is already on disk, otherwise a
 * transparent GIF built from the PNG. Other browsers get the PNG bytes streamed by
 * WriteFileToContext. Any failure other than a thread abort becomes an empty, uncached 500, and
 * the response is flushed at the end while the client is still connected.
 */
using System;
using System.Web;
using System.IO;
using System.Web.Security;
using System.Web.SessionState;
using System.Configuration;
using Evtaria.Web;
using System.Drawing.Imaging;
using System.Drawing;

namespace Evtaria.Web.UI
{
    public class PngImageHandler : IHttpHandler, IRequiresSessionState
    {
        #region Public Properties

        /// <summary>
        /// The handler keeps no per-request fields, so ASP.NET may reuse one instance for many
        /// requests.
        /// </summary>
        public bool IsReusable { get { return true; } }

        #endregion //Public Properties


        #region Private Methods

        /// <summary>
        /// Content-Length comes from the file length before any bytes are sent, then the file goes
        /// out in chunks of at most 4096 bytes.
        /// </summary>
        private void WriteFileToContext(string strFilePath, HttpContext context)
        {
            const int bufferSize = 4096;

            using (BinaryReader reader = new BinaryReader(File.Open(strFilePath, FileMode.Open, FileAccess.Read)))
            {                
                context.Response.ContentType = "image/png";
                context.Response.AddHeader("Content-Length", reader.BaseStream.Length.ToString());
                                
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    long bytesToRead;
                    // The last chunk is sized to what remains, so a 10000-byte file is written as
                    // 4096, 4096 and 1808 bytes.
                    if (reader.BaseStream.Length - reader.BaseStream.Position > bufferSize)
                        bytesToRead = bufferSize;
                    else
                        bytesToRead = reader.BaseStream.Length - reader.BaseStream.Position;
                    byte[] bytBuffer = new byte[bytesToRead];
                    reader.Read(bytBuffer, 0, (int)bytesToRead);

                    context.Response.BinaryWrite(bytBuffer);
                }                
            }            
        }

        #endregion //Private Methods

        #region IHttpHandler Members

        public void ProcessRequest(HttpContext context)
        {
            // Public caching for one day applies to every branch below, including the redirect and
            // the generated GIF; a failure is answered 500 and not cached.
            context.Response.Cache.SetExpires(DateTime.UtcNow.AddDays(1));
            context.Response.Cache.SetCacheability(HttpCacheability.Public);
            context.Response.Cache.SetValidUntilExpires(true);

            string strBrowser = context.Request.Browser.Browser;
            string strBrowserVersion = context.Request.Browser.Version;
            // Maps the requested URL to its physical file; a missing file leaves an empty body in
            // either branch, still carrying the cache headers.
            string strRequestImageFilePath = context.Server.MapPath(context.Request.Path);

            try
            {
                // Only a browser reported as IE with a version starting with "6" takes the GIF
                // path; every other browser gets the PNG itself.
                if (strBrowser.Equals("IE") && strBrowserVersion.StartsWith("6"))
                {
                    if (File.Exists(strRequestImageFilePath))
                    {
                        // build the path of the requested gif image
                        string strIEResourcesImagesFolder = ((SharedWebConfig)System.Configuration.ConfigurationManager.GetSection("SharedWebConfig/IE6ResourcesImagesFolder")).ResourcesImagesFolder;
                        // Virtual path used for the redirect, built from the configured folder
                        // plus the PNG's base name; a request for logo.png gives folder +
                        // "/logo.gif".
                        string strFilePath = strIEResourcesImagesFolder + "/" + Path.GetFileNameWithoutExtension(strRequestImageFilePath) + ".gif";

                        // Existence is checked on the mapped physical path. When the GIF is
                        // missing, one is generated with black as the transparent colour and
                        // written straight into the response.
                        if (File.Exists(context.Server.MapPath(strIEResourcesImagesFolder) + "/" + Path.GetFileNameWithoutExtension(strRequestImageFilePath) + ".gif"))
                        {
                            // the gif image was already created, so redirect to the gif image path
                            context.Response.Redirect(strFilePath);
                        }
                        else
                        {
                            // The gif image does not exist, so build it here!
                            context.Response.ContentType = "image/gif";

                            // Load a PNG image
                            using (System.Drawing.Bitmap pngBitmap = (Bitmap)Image.FromFile(strRequestImageFilePath))
                            {
                                // Create a GIF image in memory
                                using (MemoryStream gimgStream = new MemoryStream())
                                {
                                    // Convert transparent PNG image to transparent GIF
                                    new ImageConversionHelper().MakeTransparentGif(pngBitmap, System.Drawing.Color.Black).Save(context.Response.OutputStream, ImageFormat.Gif);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (File.Exists(strRequestImageFilePath))
                    {
                        WriteFileToContext(strRequestImageFilePath, context);
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.Redirect ends the request by throwing ThreadAbortException; rethrowing
                // keeps a redirect from being turned into the 500 below.
                throw;
            }
            catch
            {
                // Headers and any partial output are discarded, and NoCache overrides the public
                // caching set earlier so the error is not stored.
                context.Response.ClearHeaders();
                context.Response.Clear();
                context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                context.Response.StatusCode = 500;
            }

            // Flushes only while the client is still listening; if flushing fails, the connection
            // is closed instead and any error from that is ignored.
            if (context.Response.IsClientConnected)
            {
                try
                {
                    context.Response.Flush();
                }
                catch (Exception exc)
                {
                    try
                    {
                        context.Response.Close();
                    }
                    catch(Exception exc1)
                    {
                    }
                }
            }
        }
        #endregion
    }
}
