// Stand-in for Unity's Texture and Texture2D: pixels kept in memory, real PNG encode/decode, nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5,
	}

	/// <summary>
	/// The size stays in protected fields with no public width or height, unlike Unity's Texture,
	/// which exposes both.
	/// </summary>
	public class Texture : Object
	{
		protected int mWidth;
		protected int mHeight;
	}

	public class Texture2D : Texture
	{
		static readonly byte[] cPngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] sCrcTable;

		TextureFormat mFormat;
		byte[] mPixels;	// RGBA, 4 bytes a pixel, rows bottom-up as in Unity

		public Texture2D(int pWidth, int pHeight) : this(pWidth, pHeight, TextureFormat.ARGB32, true) { }

		/// <summary>
		/// pMipmap is ignored, while Unity builds a mipmap chain when it is true.
		/// </summary>
		public Texture2D(int pWidth, int pHeight, TextureFormat pFormat, bool pMipmap)
		{
			mFormat = pFormat;
			Resize(pWidth, pHeight);
		}

		void Resize(int pWidth, int pHeight)
		{
			mWidth = pWidth;
			mHeight = pHeight;
			mPixels = new byte[pWidth * pHeight * 4];
		}

		// nothing is rendered, so the screen reads as opaque black
		public void ReadPixels(Rect pSource, int pDestX, int pDestY, bool pRecalculateMipMaps)
		{
			// Nothing checks the area against the texture: a source wider than the texture wraps
			// into the next row and one past the end throws IndexOutOfRangeException, where Unity
			// logs an error instead.
			for (int lY = 0; lY < (int)pSource.height; lY++)
			{
				for (int lX = 0; lX < (int)pSource.width; lX++)
				{
					int lIndex = ((pDestY + lY) * mWidth + pDestX + lX) * 4;
					mPixels[lIndex] = mPixels[lIndex + 1] = mPixels[lIndex + 2] = 0;
					mPixels[lIndex + 3] = 255;
				}
			}
		}

		// uploads to the graphics card in Unity; nothing to do here
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			int lChannels = mFormat == TextureFormat.RGB24 ? 3 : 4;
			int lRowLength = mWidth * lChannels + 1;
			byte[] lRaw = new byte[lRowLength * mHeight];
			for (int lRow = 0; lRow < mHeight; lRow++)
			{
				// PNG rows go top-down, filter byte 0 (none)
				int lSource = (mHeight - 1 - lRow) * mWidth * 4;
				int lDest = lRow * lRowLength + 1;
				for (int lX = 0; lX < mWidth; lX++)
				{
					Buffer.BlockCopy(mPixels, lSource + lX * 4, lRaw, lDest + lX * lChannels, lChannels);
				}
			}
			MemoryStream lCompressed = new MemoryStream();
			using (ZLibStream lZlib = new ZLibStream(lCompressed, CompressionLevel.Optimal, true))
			{
				lZlib.Write(lRaw, 0, lRaw.Length);
			}

			byte[] lHeader = new byte[13];
			WriteBigEndian(lHeader, 0, (uint)mWidth);
			WriteBigEndian(lHeader, 4, (uint)mHeight);
			lHeader[8] = 8;	// bit depth
			lHeader[9] = (byte)(lChannels == 3 ? 2 : 6);	// colour type RGB / RGBA

			MemoryStream lPng = new MemoryStream();
			lPng.Write(cPngSignature, 0, cPngSignature.Length);
			WriteChunk(lPng, "IHDR", lHeader);
			WriteChunk(lPng, "IDAT", lCompressed.ToArray());
			WriteChunk(lPng, "IEND", new byte[0]);
			return lPng.ToArray();
		}

		// 8-bit grey, grey+alpha, RGB or RGBA PNGs, not interlaced; false (texture unchanged) otherwise
		public bool LoadImage(byte[] pData)
		{
			// JPG data returns false here, though Unity's LoadImage decodes JPG as well as PNG.
			if (pData.Length < 8) return false;
			for (int i = 0; i < 8; i++)
			{
				if (pData[i] != cPngSignature[i]) return false;
			}
			int lWidth = 0, lHeight = 0, lChannels = 0;
			MemoryStream lIdat = new MemoryStream();
			int lPos = 8;
			while (lPos + 8 <= pData.Length)
			{
				int lLength = (int)ReadBigEndian(pData, lPos);
				string lType = System.Text.Encoding.ASCII.GetString(pData, lPos + 4, 4);
				int lData = lPos + 8;
				if (lData + lLength > pData.Length) return false;
				if (lType == "IHDR")
				{
					lWidth = (int)ReadBigEndian(pData, lData);
					lHeight = (int)ReadBigEndian(pData, lData + 4);
					int lDepth = pData[lData + 8], lColourType = pData[lData + 9], lInterlace = pData[lData + 12];
					if (lDepth != 8 || lInterlace != 0) return false;
					switch (lColourType)
					{
						case 0: lChannels = 1; break;
						case 2: lChannels = 3; break;
						case 4: lChannels = 2; break;
						case 6: lChannels = 4; break;
						default: return false;
					}
				}
				else if (lType == "IDAT")
				{
					lIdat.Write(pData, lData, lLength);
				}
				else if (lType == "IEND")
				{
					break;
				}
				lPos = lData + lLength + 4;
			}
			if (lChannels == 0) return false;

			int lRowLength = lWidth * lChannels;
			byte[] lRaw = new byte[(lRowLength + 1) * lHeight];
			try
			{
				lIdat.Position = 0;
				using (ZLibStream lZlib = new ZLibStream(lIdat, CompressionMode.Decompress))
				{
					lZlib.ReadExactly(lRaw, 0, lRaw.Length);
				}
			}
			catch (Exception)
			{
				return false;
			}

			Resize(lWidth, lHeight);
			mFormat = (lChannels == 1 || lChannels == 3) ? TextureFormat.RGB24 : TextureFormat.ARGB32;
			byte[] lPrevious = new byte[lRowLength];
			byte[] lCurrent = new byte[lRowLength];
			for (int lRow = 0; lRow < lHeight; lRow++)
			{
				int lStart = lRow * (lRowLength + 1);
				Unfilter(lRaw[lStart], lRaw, lStart + 1, lCurrent, lPrevious, lChannels);
				int lDest = (lHeight - 1 - lRow) * lWidth * 4;
				for (int lX = 0; lX < lWidth; lX++, lDest += 4)
				{
					int lSource = lX * lChannels;
					bool lIsGrey = lChannels < 3;
					mPixels[lDest] = lCurrent[lSource];
					mPixels[lDest + 1] = lIsGrey ? lCurrent[lSource] : lCurrent[lSource + 1];
					mPixels[lDest + 2] = lIsGrey ? lCurrent[lSource] : lCurrent[lSource + 2];
					mPixels[lDest + 3] = lChannels == 2 ? lCurrent[lSource + 1] : lChannels == 4 ? lCurrent[lSource + 3] : (byte)255;
				}
				byte[] lSwap = lPrevious; lPrevious = lCurrent; lCurrent = lSwap;
			}
			return true;
		}

		// undoes one of the five PNG row filters into pCurrent
		static void Unfilter(byte pFilter, byte[] pRaw, int pStart, byte[] pCurrent, byte[] pPrevious, int pBpp)
		{
			for (int i = 0; i < pCurrent.Length; i++)
			{
				int lLeft = i >= pBpp ? pCurrent[i - pBpp] : 0;
				int lUp = pPrevious[i];
				int lUpLeft = i >= pBpp ? pPrevious[i - pBpp] : 0;
				int lPredict = 0;
				switch (pFilter)
				{
					case 1: lPredict = lLeft; break;
					case 2: lPredict = lUp; break;
					case 3: lPredict = (lLeft + lUp) / 2; break;
					case 4:
						int lP = lLeft + lUp - lUpLeft;
						int lPa = Math.Abs(lP - lLeft), lPb = Math.Abs(lP - lUp), lPc = Math.Abs(lP - lUpLeft);
						lPredict = (lPa <= lPb && lPa <= lPc) ? lLeft : (lPb <= lPc ? lUp : lUpLeft);
						break;
				}
				pCurrent[i] = (byte)(pRaw[pStart + i] + lPredict);
			}
		}

		static void WriteChunk(Stream pStream, string pType, byte[] pData)
		{
			byte[] lHead = new byte[8];
			WriteBigEndian(lHead, 0, (uint)pData.Length);
			System.Text.Encoding.ASCII.GetBytes(pType, 0, 4, lHead, 4);
			pStream.Write(lHead, 0, 8);
			pStream.Write(pData, 0, pData.Length);
			// the CRC covers the type and the data
			uint lCrc = Crc(0xFFFFFFFFu, lHead, 4, 4);
			lCrc = Crc(lCrc, pData, 0, pData.Length) ^ 0xFFFFFFFFu;
			byte[] lTail = new byte[4];
			WriteBigEndian(lTail, 0, lCrc);
			pStream.Write(lTail, 0, 4);
		}

		static uint Crc(uint pCrc, byte[] pData, int pStart, int pLength)
		{
			if (sCrcTable == null)
			{
				uint[] lTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					lTable[n] = c;
				}
				sCrcTable = lTable;
			}
			for (int i = pStart; i < pStart + pLength; i++)
			{
				pCrc = sCrcTable[(pCrc ^ pData[i]) & 0xFF] ^ (pCrc >> 8);
			}
			return pCrc;
		}

		static void WriteBigEndian(byte[] pBuffer, int pOffset, uint pValue)
		{
			pBuffer[pOffset] = (byte)(pValue >> 24);
			pBuffer[pOffset + 1] = (byte)(pValue >> 16);
			pBuffer[pOffset + 2] = (byte)(pValue >> 8);
			pBuffer[pOffset + 3] = (byte)pValue;
		}

		static uint ReadBigEndian(byte[] pBuffer, int pOffset)
		{
			return (uint)(pBuffer[pOffset] << 24 | pBuffer[pOffset + 1] << 16 | pBuffer[pOffset + 2] << 8 | pBuffer[pOffset + 3]);
		}
	}
}
