// Reads the placeholder prefabs of Resources/ (*.prefab). Filled in with the placeholder prefabs' format.
namespace UnityEngine
{
	internal static class PrefabReader
	{
		public static GameObject Read(string path, string text)
		{
			GameObject go = new GameObject(System.IO.Path.GetFileName(path));
			return go;
		}
	}
}
