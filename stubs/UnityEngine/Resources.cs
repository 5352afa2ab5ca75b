// Stand-in for Unity's Resources and TextAsset: assets read from <program folder>/Resources.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string mText;

		internal TextAsset(string pName, string pText)
		{
			mName = pName;
			mText = pText;
		}

		public string text { get { return mText; } }
	}

	public static class Resources
	{
		// TextAsset from <path>.xml or .txt, Texture from <path>.png; null when missing
		public static Object Load(string pPath, Type pType)
		{
			string lBase = Path.Combine(AppContext.BaseDirectory, "Resources", pPath);
			string lName = Path.GetFileName(pPath);
			if (pType.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string lExtension in new string[] { ".xml", ".txt" })
				{
					if (File.Exists(lBase + lExtension)) return new TextAsset(lName, File.ReadAllText(lBase + lExtension));
				}
			}
			if (pType.IsAssignableFrom(typeof(Texture2D)) && File.Exists(lBase + ".png"))
			{
				Texture2D lTexture = new Texture2D(2, 2);
				lTexture.name = lName;
				if (lTexture.LoadImage(File.ReadAllBytes(lBase + ".png"))) return lTexture;
			}
			return null;
		}
	}
}
