/*
 * Completion callbacks for HTTP requests; each one receives the status code, the response body as
 * a string or as bytes, and an exception.
 */
using NCMB;
using NCMB.Internal;
using UnityEngine.Networking;

namespace NCMB{
	/// <summary>
	/// Fetcher callbacks.
	/// </summary>
	internal delegate void HttpClientCallback(int statusCode, string responseData, NCMBException e);
	internal delegate void HttpClientFileDataCallback(int statusCode, byte[] responseData, NCMBException e);
}
