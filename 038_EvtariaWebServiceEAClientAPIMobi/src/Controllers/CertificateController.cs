/*
 * Serves the certificate bound to the hosting site's HTTPS binding to anonymous callers, either as
 * a downloadable file or as base64 text. Both endpoints call GetCertificateBytes. It reads the
 * site name from the hosting environment, asks OperationsModuleManager for the certificate of that
 * site's HTTPS binding, and exports it. Any failure, including an Error status from the lookup,
 * becomes an exception that HandleException turns into the response.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.Http.Description;

using Evtaria.WebService.EAClientAPI.Mobile.ServiceModel;

namespace Evtaria.WebService.EAClientAPI.Mobile.Controllers
{
	[RoutePrefix("certs")]
	public class CertificateController : BaseController
	{
		/// <summary>
		/// Gets security certificate file for the HTTPS site
		/// </summary> 
		/// <response code="200">OK</response>
		/// <returns>HttpResponseMessage with certificate content as stream</returns> 
		[HttpGet]
		[Route("security")]
		[ResponseType(typeof(StreamContent))]
		[AllowAnonymous]
		public HttpResponseMessage GetSecurityCert()
		{
			try
			{
				var arrBinaryRead = GetCertificateBytes();
				// The stream wraps the exported array directly, so its length is exactly the byte
				// count set as ContentLength below.
				var ms = new System.IO.MemoryStream(arrBinaryRead);

				var response = new HttpResponseMessage(HttpStatusCode.OK);
				response.Content = new StreamContent(ms);
				response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
				// An attachment disposition with a file name makes clients save the body as
				// certificate.cer rather than display it.
				response.Content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
				response.Content.Headers.ContentDisposition.FileName = "certificate.cer";
				response.Content.Headers.ContentLength = arrBinaryRead.Length;

				return response;
			}
			catch (Exception exception)
			{
				return HandleException(exception);
			}
		}

		private byte[] GetCertificateBytes()
		{
			var sSiteName = HostingEnvironment.ApplicationHost.GetSiteName();

			Logger.LogDebugFormat("Looking for certificate in https binding of Site '{0}'...", sSiteName);
			var result = OperationsModuleManager.GetCertificateOfHttpsBinding(sSiteName);
			// Only an Error status is turned into an exception, so the endpoint's catch block
			// produces the error response; any other status goes on to use result.Data.
			if (result.Status == Evtaria.Models.CallStatuses.Error)
				throw new ApplicationException(result.GetStatusDescription());

			var cert = result.Data;

			Logger.LogDebugFormat("Exporting certificate '{0}' to binary...", cert.Subject);
			// X509ContentType.Cert exports only the certificate itself, without any private key.
			return cert.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Cert);
		}

		/// <summary>
		/// Gets security certificate as a base 64 encoded string
		/// </summary> 
		/// <response code="200">OK</response>
		/// <returns></returns> 
		[HttpGet]
		[Route("security64")]
		[ResponseType(typeof(string))]
		[AllowAnonymous]
		public HttpResponseMessage GetSecurityCertBase64()
		{
			try
			{
				// Same bytes as the security route, sent as one base64 string, which the response
				// formatter then serializes as the body.
				var strBase64 = Convert.ToBase64String(GetCertificateBytes());

				var response = Request.CreateResponse(HttpStatusCode.OK, strBase64);
				response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("plain/text");

				return response;
			}
			catch (Exception exception)
			{
				return HandleException(exception);
			}
		}
	}
}
