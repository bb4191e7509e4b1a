// Stand-in for UnityEngine.Texture2D: keeps the pixels it is given.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] m_pixels;

		Texture2D() : this(1, 1) { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		public void SetPixels(Color[] colors) { m_pixels = (Color[])colors.Clone(); }
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void Apply() { }
	}
}
