/*
 * Snapshots an HTTP response as its status code, body bytes and content headers so it can be
 * stored and replayed. CreateAsync reads a live response into the snapshot, and CreateHttpResponse
 * builds a new response from it for another request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Evtaria.WebService.EAClientAPI.Mobile.Caching
{
	public class ApiResponseInfo
	{
		public byte[] Content { get; }
		public List<KeyValuePair<string, List<string>>> ContentHeaders { get; }
		public HttpStatusCode StatusCode { get; }

		protected ApiResponseInfo(HttpStatusCode statusCode, HttpContentHeaders headers, byte[] content = null)
		{
			this.StatusCode = statusCode;
			this.Content = content;
			this.ContentHeaders = new List<KeyValuePair<string, List<string>>>();

			if (headers != null)
			{
				foreach (var header in headers)
				{
					// Each header's values are copied into a new list, so the snapshot keeps its
					// own header values.
					this.ContentHeaders.Add(new KeyValuePair<string, List<string>>(header.Key, header.Value.ToList()));
				}
			}
		}

		public static async Task<ApiResponseInfo> CreateAsync(HttpResponseMessage httpResponse)
		{
			var content = httpResponse.Content != null ? await httpResponse.Content.ReadAsByteArrayAsync() : null;

			return new ApiResponseInfo(httpResponse.StatusCode, httpResponse.Content?.Headers, content);
		}

		public HttpResponseMessage CreateHttpResponse(HttpRequestMessage request)
		{
			var response = request.CreateResponse(this.StatusCode);

			// Headers are restored only when there is a body, because they are content headers and
			// need a Content object to attach to; a bodiless snapshot replays as a status code
			// only.
			if (this.Content != null)
			{
				response.Content = new ByteArrayContent(this.Content);

				foreach (var header in this.ContentHeaders)
				{
					response.Content.Headers.Add(header.Key, header.Value);
				}
			}

			return response;
		}
	}
}
