// Stand-in for UnityEngine.AssetBundle: none is ever downloaded, so it holds nothing.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
	}
}
