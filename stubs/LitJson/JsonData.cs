// Stand-in for LitJson's JsonData: one node of a JSON tree, backed by a Newtonsoft.Json JToken.
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        private readonly JToken _token;

        internal JsonData(JToken token)
        {
            _token = token;
        }

        public JsonData this[string key]
        {
            get { return new JsonData(_token[key]); }
        }

        // A value gives its text, an object or array its JSON.
        public override string ToString()
        {
            JValue v = _token as JValue;
            return v != null ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : _token.ToString(Formatting.None);
        }
    }
}
