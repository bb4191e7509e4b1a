// Stand-in for the PCubed SDK: where a downloadable payload (an asset bundle) lives.
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
	public class PayloadDescription
	{
		public string Url { get; private set; }

		public static PayloadDescription CreateFromDataTree(IDictionary<string, object> data)
		{
			PayloadDescription payload = new PayloadDescription();
			string url;
			Helpers.TryGetTypedValue(data, "url", string.Empty, out url);
			payload.Url = url;
			return payload;
		}
	}
}
