// Stand-in for the UnityEngine.UI namespace (imported by the code, no type of it is used).
namespace UnityEngine.UI
{
	internal class UINamespace { }
}
