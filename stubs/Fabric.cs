// Stand-in for the Fabric SDK: initializing only logs.
namespace Fabric.Runtime
{
	public static class Fabric
	{
		public static void Initialize() { UnityEngine.Debug.Log("Fabric: initialized"); }
	}
}
