/*
 * Delegate given a state key plus local and remote bytes, returning a byte array.
 */
namespace Ugs
{
	public delegate byte[] ConflictsResolver (int stateKey, byte[] local, byte[] remote);
}
