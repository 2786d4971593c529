 
/*
 * Declares an empty class in this namespace with no fields or methods.
 */
namespace Fabric.Internal
{
	public class FabricSymbolLinker
	{

	}
} // Fabric
