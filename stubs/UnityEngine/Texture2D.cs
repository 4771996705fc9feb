// Stand-in for Unity's Texture2D: a blank image that keeps the bytes it is given.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		byte[] data = new byte[0];

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool LoadImage(byte[] data)
		{
			if(data == null || data.Length == 0)
				return false;
			this.data = data;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return data;
		}
	}
}
