// Stand-in for the Android Native plug-in's MiniJSON reader (ANMiniJSON); not the real plug-in.
// Hands the text on to Newtonsoft.Json and returns the plain shapes MiniJSON gives:
// objects -> Dictionary<string,object>, arrays -> List<object>, whole numbers -> long,
// other numbers -> double, strings, bools and null. Text that is not JSON gives null.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ANMiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None };
				return Plain(JToken.ReadFrom(reader));
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		static object Plain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Plain(p.Value);
					return dict;
				case JTokenType.Array:
					return token.Select(Plain).ToList();
				case JTokenType.Integer:
					object v = ((JValue)token).Value;
					return v is System.Numerics.BigInteger ? (object)(double)(System.Numerics.BigInteger)v : System.Convert.ToInt64(v);
				case JTokenType.Float:
					return System.Convert.ToDouble(((JValue)token).Value);
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
