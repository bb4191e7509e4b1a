// Stand-in for the PCubed SDK: the connection's request headers.
namespace MelriLor.PCubed
{
	public class ServerConnection
	{
		public string LanguageAcceptHeader { get; private set; }

		public void SetLanguageAcceptHeader(string language)
		{
			LanguageAcceptHeader = language;
		}
	}
}
