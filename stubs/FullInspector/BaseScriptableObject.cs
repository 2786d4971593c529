// Stand-in for Full Inspector's BaseScriptableObject: a plain UnityEngine.ScriptableObject (fields are filled by the asset loader).
namespace FullInspector
{
	public class BaseScriptableObject : UnityEngine.ScriptableObject
	{
	}
}
