using System.Text;
using Weldarix.JSON;

/// <summary>
/// A request to one of the server's services: its URL and the UTF-8 JSON body to post.
/// </summary>
public abstract class AbstractServiceRequest
{
	public abstract string Url { get; }

	public byte[] PostData { get; private set; }

	/// <summary>
	/// Every request body starts with the client's protocol version, which the server checks.
	/// </summary>
	protected JSONObject CreateRequestBase()
	{
		var json = new JSONObject();
		json.Add("version", NetworkingProperties.SERVICE_PROTOCOL_VERSION);
		return json;
	}

	protected void SetPostDataFromJson(JSONObject json)
	{
		PostData = Encoding.UTF8.GetBytes(json.ToString());
	}
}
