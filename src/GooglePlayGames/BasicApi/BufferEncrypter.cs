/*
 * Delegate mapping one byte array to another, with the flag selecting encryption or decryption.
 */
namespace GooglePlayGames.BasicApi
{
	public delegate byte[] BufferEncrypter (bool encrypt, byte[] data);
}
