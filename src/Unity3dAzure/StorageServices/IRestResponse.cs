/*
 * Read-only REST result: error flag and message, URL, HTTP status, raw body and typed data.
 */
using System.Net;

namespace Unity3dAzure.StorageServices
{
	public interface IRestResponse<T>
	{
		bool IsError { get; }
		string ErrorMessage { get; }
		string Url { get; }
		HttpStatusCode StatusCode { get; }
		string Content { get; }
		T Data { get; }
	}
}
