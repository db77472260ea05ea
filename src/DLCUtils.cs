/*
 * Static helpers read local files into textures or UTF-8 strings and write strings back. Any
 * exception becomes a black texture, an empty string or false instead of being thrown.
 */
using UnityEngine;
using System.IO;
using System.Linq;

public class DLCUtils
{
	const int headerSize = 67;
	const int headerSizeMipMap = 52;

	public static Texture2D LocalLoadPNGTexture(string uri, bool makeNoLongerReadable = true)
	{
		try
		{
			Texture2D texture = null;
			var data = File.ReadAllBytes(uri);
			if (data != null)
			{
				// The 1x1 size is a placeholder, because LoadImage resizes the texture to the
				// decoded PNG.
				texture = new Texture2D(1, 1);
				if (!texture.LoadImage(data))
				{
					GameObject.Destroy(texture);
					texture = Texture2D.blackTexture;
				}
				else
				{
					// Uploads without mipmaps. When makeNoLongerReadable is true the CPU-side
					// pixel copy is released, so scripts can no longer read the pixels.
					texture.Apply(false, makeNoLongerReadable);
				}
			}
			return texture;
		}
		catch
		{
			return Texture2D.blackTexture;
		}
	}

	public static Texture2D LocalLoadPVRTexture(string uri, int textureSize = 256, TextureFormat textureFormat = TextureFormat.PVRTC_RGBA4, bool mipmap = false, bool makeNoLongerReadable = true)
	{
		try
		{
			var data = File.ReadAllBytes(uri);
			if (data == null)
			{
				return Texture2D.blackTexture;
			}
			// The raw payload starts after a fixed header whose length differs when mipmap is set.
			// The rest is handed to the texture unchanged.
			var headerSize = (!mipmap) ? DLCUtils.headerSize : DLCUtils.headerSizeMipMap;
			data = data.Skip(headerSize).ToArray();
			var texture = new Texture2D(textureSize, textureSize, textureFormat, mipmap);
			texture.LoadRawTextureData(data);
			texture.Apply(mipmap, makeNoLongerReadable);
			return texture;
		}
		catch
		{
			return Texture2D.blackTexture;
		}
	}

	public static Texture2D LocalLoadPVR4Texture(string uri, bool makeNoLongerReadable = true)
	{
		try
		{
			var data = File.ReadAllBytes(uri);
			if (data == null)
			{
				return Texture2D.blackTexture;
			}
			// PVRTC at 4 bits per pixel packs two pixels per byte, so side = sqrt(2 × payload
			// bytes); a 32768-byte payload gives 256. A side that is not a power of two falls back
			// to 256.
			var textureSize = (int)Mathf.Sqrt(2 * (data.GetLength(0) - headerSize));
			if (!Mathf.IsPowerOfTwo(textureSize)) textureSize = 256;
			data = data.Skip(headerSize).ToArray();
			var texture = new Texture2D(textureSize, textureSize, TextureFormat.PVRTC_RGBA4, false);
			texture.LoadRawTextureData(data);
			texture.Apply(false, makeNoLongerReadable);
			return texture;
		}
		catch
		{
			return Texture2D.blackTexture;
		}
	}

	public static string LocalLoadStringData(string uri)
	{
		try
		{
			var data = File.ReadAllBytes(uri);
			if (data == null)
			{
				return string.Empty;
			}
			return System.Text.Encoding.UTF8.GetString(data);
		}
		catch
		{
			return string.Empty;
		}
	}

	public static bool LocalSaveStringData(string uri, string stringData)
	{
		bool result = false;
		try
		{
			var data = System.Text.Encoding.UTF8.GetBytes(stringData);
			File.WriteAllBytes(uri, data);
			result = true;
		}
		catch
		{
			result = false;
		}
		return result;
	}
}
