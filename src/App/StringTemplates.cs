using System.Collections.Generic;

namespace App
{
	/// <summary>
	/// Templates by key; Render replaces the placeholder with its value.
	/// </summary>
	public class StringTemplates
	{
		private Dictionary<string, string> templates = new Dictionary<string, string>();

		public void AddTemplate(string key, string template)
		{
			templates[key] = template;
		}

		public string Render(string key, KeyValuePair<string, string> value)
		{
			return templates[key].Replace(value.Key, value.Value);
		}
	}
}
