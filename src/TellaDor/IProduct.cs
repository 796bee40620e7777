/*
 * Product contract exposing an integer key through GetProductKey.
 */
namespace TellaDor
{
    public interface IProduct
	{
        int GetProductKey();
	}
}
