// Stand-in for UnityEngine.Resolution.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }

		internal Resolution(int width, int height) : this() { this.width = width; this.height = height; }

		public override string ToString() { return string.Format("{0} x {1}", width, height); }
	}
}
