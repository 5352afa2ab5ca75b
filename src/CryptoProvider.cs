using System;
using System.Security.Cryptography;
using System.Text;

// save file cipher (AES-256-CBC)
// - key = SHA256(pKey), IV = first 16 bytes of SHA256 of that key
// - the data's SHA256 is encrypted in front of it, so a wrong key or damaged data throws
public class CryptoProvider {
	private const int cHashLength = 32;
	private const int cIVLength = 16;

	public byte[] EncryptData(byte[] pData, string pKey) {
		byte[] plain = new byte[cHashLength + pData.Length];
		SHA256.HashData(pData).CopyTo(plain, 0);
		pData.CopyTo(plain, cHashLength);
		using (Aes aes = _CreateAes(pKey)) {
			return aes.EncryptCbc(plain, aes.IV);
		}
	}

	public byte[] DecryptData(byte[] pData, string pKey) {
		byte[] plain;
		using (Aes aes = _CreateAes(pKey)) {
			plain = aes.DecryptCbc(pData, aes.IV);
		}
		byte[] data = new byte[plain.Length - cHashLength];
		Array.Copy(plain, cHashLength, data, 0, data.Length);
		if (CryptographicOperations.FixedTimeEquals(SHA256.HashData(data), new ReadOnlySpan<byte>(plain, 0, cHashLength)) == false) {
			throw new CryptographicException("data damaged or wrong key");
		}
		return data;
	}

	private Aes _CreateAes(string pKey) {
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(pKey));
		byte[] iv = new byte[cIVLength];
		Array.Copy(SHA256.HashData(aes.Key), iv, cIVLength);
		aes.IV = iv;
		return aes;
	}
}
