using System.Collections;
using Newtonsoft.Json.Linq;

public class MiniJSON_InAPP
{
	// Objects come back as Hashtable, arrays as ArrayList, the rest as their plain values.
	public static object jsonDecode(string json)
	{
		return decode(JToken.Parse(json));
	}

	private static object decode(JToken token)
	{
		if (token is JObject)
		{
			Hashtable table = new Hashtable();
			foreach (JProperty property in ((JObject)token).Properties())
				table[property.Name] = decode(property.Value);
			return table;
		}
		if (token is JArray)
		{
			ArrayList list = new ArrayList();
			foreach (JToken item in (JArray)token)
				list.Add(decode(item));
			return list;
		}
		return ((JValue)token).Value;
	}
}
