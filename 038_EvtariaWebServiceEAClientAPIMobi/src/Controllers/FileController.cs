/*
 * Serves stored attachments, mainly photos and avatars, and accepts uploads. The three
 * GetImageStream overloads share the route imageStream/{id} and differ only in their query
 * parameters. Each runs GetImageStreamAsync on a TaskFactory task. That method loads the
 * attachment from FileContentsDataManager and returns 404 or 204 for a missing or empty record.
 * Otherwise it sends the stored bytes unchanged, or decodes, scales or crops, and re-encodes them
 * as JPEG. Uploads come either as string content in a JSON body tied to a reference, or as a
 * multipart body for an existing file id.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

using Evtaria.Common.Helper;
using System.Drawing.Imaging;

using Evtaria.DataAccess.EA;

using Evtaria.Models.Mobile.Files;

using Evtaria.Models.Mobile.Files.Enumerations;

using Evtaria.WebService.EAClientAPI.Mobile.Caching;

namespace Evtaria.WebService.EAClientAPI.Mobile.Controllers
{
	[RoutePrefix("files")]
	public class FileController : BaseController
	{
		/// <summary>
		/// Returns image content for a given photo/avatar ID as stream
		/// </summary> 
		/// <param name="id">Image ID to fetch</param>
		/// <response code="200">OK</response>
		/// <returns>HttpResponseMessage with image content as stream</returns> 
		[HttpGet]
		[ApiUserResponseCache(60, true, 0)]
		[Route("imageStream/{id}")]
		[ResponseType(typeof(string))]
		public async Task<HttpResponseMessage> GetImageStream(int id)
		{
			// The work runs on a task from TaskFactory.StartNew, and the action awaits its result.
			var tf = new TaskFactory();
			return await
					tf.StartNew(
						() => GetImageStreamAsync(id, null, null, true));
		}

		/// <summary>
		/// Returns image content for a given photo/avatar ID as stream.
		/// Image will be scaled to given width and height.
		/// </summary> 
		/// <param name="id">Image ID to fetch</param>
		/// <param name="width">Width of the new image in pixels</param>
		/// <param name="height">Height of the new image in pixels</param>
		/// <response code="200">OK</response>
		/// <returns>HttpResponseMessage with image content as stream</returns> 
		[HttpGet]
		[ApiUserResponseCache(60, true, 0)]
		[Route("imageStream/{id}")]
		[ResponseType(typeof(string))]
		public async Task<HttpResponseMessage> GetImageStream(int id, int width, int height)
		{
			var tf = new TaskFactory();
			return await
					tf.StartNew(
						() => GetImageStreamAsync(id, width, height, true));
		}


		/// <summary>
		/// Returns image content for a given photo / avatar id as stream.
		/// Image will be scaled.
		/// </summary> 
		/// <param name="id">Image ID to fetch</param>
		/// <param name="imageSize">Size of the new image in pixels</param>
		/// <param name="scale">false - crops bigger (default), true - scales to given size</param>
		/// <response code="200">OK</response>
		/// <returns>HttpResponseMessage with image content as stream</returns> 
		[HttpGet]
		[ApiUserResponseCache(60, false, 0)]
		[Route("imageStream/{id}")]
		[ResponseType(typeof(string))]
		public async Task<HttpResponseMessage> GetImageStream(int id, int imageSize, bool scale = false)
		{
			var tf = new TaskFactory();
			return await
					tf.StartNew(
						() => GetImageStreamAsync(id, imageSize, imageSize, scale));
		}


		/// <summary>
		/// Runs synchronously despite its name. Resizing happens only when both width and height
		/// have values; otherwise the original bytes go out in their stored format.
		/// </summary>
		private HttpResponseMessage GetImageStreamAsync(int id, int? width = null, int? height = null, bool scale = false)
		{
			Logger.LogDebugFormat("Getting image stream with ID '{0}'.", id);
			try
			{
				var file = FileContentsDataManager.GetAttachmentById(id);

				if (file == null)
				{
					Logger.LogErrorFormat("No image with ID '{0}' found.", id);
					return Request.CreateResponse(HttpStatusCode.NotFound);
				}

				// A record that exists but has zero-length content answers 204 rather than 404 or
				// 200.
				if (file.ContentBinary.Length == 0)
				{
					Logger.LogDebugFormat("Image '{0}' was not uploaded yet.", id);
					return Request.CreateResponse(HttpStatusCode.NoContent);
				}

				var response = new HttpResponseMessage(HttpStatusCode.OK);

				if (width.HasValue && height.HasValue)
				{
					Image image;
					// The decoded original is kept apart from the result so it can be disposed
					// together with whatever the helper returns.
					Image source;
					using (var ms = new MemoryStream(file.ContentBinary.ToArray()))
					{
						source = Image.FromStream(ms);
						image = source;
						if (scale)
						{
							image = ImageHelper.ScaleImage(image, width.Value, height.Value);
						}
						else
						{
							image = ImageHelper.CropImage(image, width.Value);
						}
					}
					using (source)
					using (image)
					using (var ms = new MemoryStream())
					{
						// Resized output is always JPEG, whatever the stored format was.
						image.Save(ms, ImageFormat.Jpeg);
						response.Content = new ByteArrayContent(ms.ToArray());
					}
				}
				else
				{
					response.Content = new ByteArrayContent(file.ContentBinary.ToArray());
				}

				// Every successful response, resized or not, is labelled as octet-stream rather
				// than as an image type.
				response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

				return response;
			}
			catch (System.Data.DataException exception)
			{
				return HandleException(exception);
			}
			catch (Exception exception)
			{
				return HandleException(exception);
			}
		}

		/// <summary>
		/// Uploads the content of a file
		/// </summary>
		/// <param name="uploadItem">Information for the upload</param>
		/// <returns>File id</returns> 
		[HttpPost]
		[ResponseType(typeof(void))]
		[Route("upload")]
		public HttpResponseMessage UploadFile([FromBody]UploadItem uploadItem)
		{
			try
			{
				// Checks run in order: a missing body, then empty content, then the reference
				// type. Each returns 400 with a message that is also logged.
				if (uploadItem == null)
				{
					const string strMsg = "Couldn't upload file. No upload item was sent.";
					Logger.LogError(strMsg);
					return Request.CreateErrorResponse(HttpStatusCode.BadRequest, strMsg);
				}
				if (string.IsNullOrEmpty(uploadItem.Content))
				{
					var strMsg = $"Couldn't upload file '{uploadItem.FileName}'. Content is empty.";
					Logger.LogError(strMsg);
					return Request.CreateErrorResponse(HttpStatusCode.BadRequest, strMsg);
				}
				FileContentTypes contentType;
				// Only UploadTypes.User is accepted, and it is stored as
				// FileContentTypes.UserPhoto. Any other reference type returns 400 naming that
				// type.
				switch (uploadItem.ReferenceType)
				{
					case UploadTypes.User:
						contentType = FileContentTypes.UserPhoto;
						break;
					default:
						var strMsg = $"Couldn't upload file '{uploadItem.FileName}'. Reference type '{uploadItem.ReferenceType}' not supported.";
						Logger.LogError(strMsg);
						return Request.CreateErrorResponse(HttpStatusCode.BadRequest, strMsg);
				}

				var nFileId = FileContentsDataManager.SetContentForReferenceFile(uploadItem.Content, contentType,
					uploadItem.ReferenceId, uploadItem.MimeType, uploadItem.FileName);

				// Answers with an anonymous object, for example {"id":15} when the data manager
				// returns 15.
				return Request.CreateResponse(HttpStatusCode.OK, new { id = nFileId });
			}
			catch (System.Data.DataException exception)
			{
				return HandleException(exception);
			}
			catch (Exception exception)
			{
				return HandleException(exception);
			}
		}

		/// <summary>
		/// Uploads a file stream
		/// </summary> 
		/// <param name="id">File id</param>
		/// <returns>File id</returns> 
		[HttpPost]
		[ResponseType(typeof(void))]
		[Route("uploadStream/{id}")]
		public async Task<HttpResponseMessage> UploadFileAsync(int id)
		{
			// Same task pattern as the image routes, wrapping UploadFileStream.
			var tf = new TaskFactory();
			return await
					tf.StartNew(
						() => UploadFileStream(id));
		}

		/// <summary>
		/// Writes a multipart request body into the file with the given id. The whole body is
		/// buffered in memory and only the first part is stored; any other parts are ignored.
		/// </summary>
		public HttpResponseMessage UploadFileStream(int id)
		{
			var response = Request.CreateResponse();

			try
			{
				// A body that is not multipart returns 415 before anything is read.
				if (!Request.Content.IsMimeMultipartContent())
				{
					response = Request.CreateResponse(HttpStatusCode.UnsupportedMediaType);
					return response;
				}

				// .Result blocks the task's thread until the body is fully read.
				var provider = Request.Content.ReadAsMultipartAsync(new MultipartMemoryStreamProvider()).Result;
				// A multipart body with no parts makes this index throw, and the catch turns that
				// into an error response.
				var binaryRead = provider.Contents[0].ReadAsByteArrayAsync().Result;
				FileContentsDataManager.SetContentForFile(id, binaryRead);
				response = Request.CreateResponse(HttpStatusCode.OK);
			}
			catch (Exception ex)
			{
				response = HandleException(ex);
			}
			return response;
		}
	}
}
