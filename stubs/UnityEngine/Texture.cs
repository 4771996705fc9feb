// Stand-in for Unity's Texture: an image with a size; no pixels are drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}
}
