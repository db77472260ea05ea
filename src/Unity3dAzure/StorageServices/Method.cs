/*
 * Lists three HTTP verbs as enum members: GET, PUT and DELETE.
 */
namespace Unity3dAzure.StorageServices
{
	public enum Method
	{
		GET,
		PUT,
		DELETE
	}
}
