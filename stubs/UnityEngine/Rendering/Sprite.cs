// Stand-in for UnityEngine.Sprite: a rectangle of a texture.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D m_texture;

		// A sprite is cut from a texture; a placeholder sprite gets a blank one of its name.
		public Texture2D texture
		{
			get
			{
				if (m_texture == null)
				{
					m_texture = new Texture2D(1, 1);
					m_texture.name = name;
				}
				return m_texture;
			}
		}

		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite { m_texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
			sprite.name = texture != null ? texture.name : "";
			return sprite;
		}
	}
}
