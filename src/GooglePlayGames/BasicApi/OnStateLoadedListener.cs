/*
 * Callback contract for slot loads and saves; the conflict callback gets local and server bytes
 * and returns an array.
 */
namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
		void OnStateLoaded (bool success, int slot, byte[] data);
		byte[] OnStateConflict (int slot, byte[] localData, byte[] serverData);
		void OnStateSaved (bool success, int slot);
	}
}
