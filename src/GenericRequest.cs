/*
 * Builds a POST request whose URL is SERVER_URL followed by the service path. Its JSON body is the
 * base object from CreateRequestBase plus the given pairs, in order, serialized through
 * SetPostDataFromJson.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Weldarix.JSON;

public class GenericRequest : AbstractServiceRequest
{
    protected string serviceName;

    public GenericRequest(string service, IEnumerable<Pair<string,JSONValue>> keyValuePairs)
	{
        serviceName = service;
		CreateRequest(keyValuePairs);
	}
	
	public GenericRequest(string service, string key, JSONValue jsonValue)
	{
		serviceName = service;
        CreateRequest(new List<Pair<string,JSONValue>>() { Pair.Of(key, jsonValue)});
	}

    private void CreateRequest(IEnumerable<Pair<string, JSONValue>> keyValuePairs)
    {
        var json = CreateRequestBase();
        // A null pair list sends only the base fields.
        if(keyValuePairs != null)
        foreach (var pair in keyValuePairs)
        {
            json.Add(pair.First, pair.Second);
        }

        SetPostDataFromJson(json);
    }
    public override string Url
    {
        get { return NetworkingProperties.SERVER_URL + serviceName; }
    }
}
