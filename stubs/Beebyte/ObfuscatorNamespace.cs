// Stand-in for the Beebyte Obfuscator: the game only names its namespace.
namespace Beebyte.Obfuscator
{
	internal class ObfuscatorNamespace
	{
	}
}
