/*
 * An empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;
using Beebyte.Obfuscator;
 
namespace Fabric.Internal
{
	public class FabricInit:MonoBehaviour
	{
	}
}
