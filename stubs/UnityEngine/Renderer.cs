// Stand-in for Unity's Renderer: draws nothing, holds its materials.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[] { new Material() };

		public Material material
		{
			get { return materials[0]; }
		}
	}
}
