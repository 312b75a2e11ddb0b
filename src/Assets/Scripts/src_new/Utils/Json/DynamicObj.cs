/*
 * A Hashtable whose constructors fill it from parallel name and value arrays or from an
 * alternating key/value list. Its string helpers print entries as key:value pairs inside braces
 * and print collection values as bracketed, comma-joined lists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class DynamicObj : Hashtable {
	public DynamicObj() {
	}
	
	public DynamicObj(string[] propertyName, object[] propertyValue) {
		// propertyValue must be at least as long as propertyName, and a repeated name overwrites
		// the earlier value.
		for (int i = 0, j = propertyName.Length; i < j; i++) {
			this[propertyName[i]] = propertyValue[i];
		}
	}
	
	public DynamicObj(params object[] kvs) {
		// Values are read from odd indexes, so an odd-length list drops its last item: ("a", 1,
		// "b") yields only a:1.
		for (int i = 1; i < kvs.Length; i += 2) {
			this[kvs[i - 1]] = kvs[i];
		}
	}
	
	public override string ToString() {
		List<string> valueList = new List<string>();
		foreach (DictionaryEntry item in this) {
			string itemValue;
			if (item.Value is ICollection) {
				 List<string> cValueList = new List<string>();
				 ICollection key = (ICollection) item.Value;
				 foreach (var valueItem in key){cValueList.Add( valueItem.ToString());}
				itemValue ="["+ string.Join(",", cValueList.ToArray())+"]";
			}else {
				// Entries whose value is null are left out of the output.
				if (item.Value == null)
					continue;
				itemValue = item.Value.ToString();
			}
			valueList.Add(item.Key.ToString() + ":" + itemValue);
		}
		return "{" + string.Join(",", valueList.ToArray())+ "}";
	}

	public static string objStr(object msg) 
	{
		List<string> valueList = new List<string>();
		if (msg is ICollection)
		{
			List<string> cValueList = new List<string>();
			ICollection key = (ICollection)msg;
			foreach (var valueItem in key) { cValueList.Add(valueItem.ToString()); }
			return "[" + string.Join(",", cValueList.ToArray()) + "]";
		}
		return msg.ToString();
	}
}
