// Stand-in for UnityEngine.WWW: there is no network, so a request is done at once with the error "offline".
namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public WWW(string url) { this.url = url; }

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get { return "offline"; } }
		public Texture2D texture { get { return null; } }
		public AssetBundle assetBundle { get { return null; } }
		public override bool keepWaiting { get { return false; } }
		public void Dispose() { }

		public static string EscapeURL(string s) { return System.Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}
}
