/*
 * Downloads an image from a URL in a coroutine, puts it on this object's RawImage if there is one,
 * then tells the callback whether the download worked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Shows an image fetched from a URL on the RawImage of its object.
public class URLTexture_UGUI : MonoBehaviour
{
	public delegate void TextureLoadedDelegate(bool isSuccessful);

	public void LoadImage(string url, TextureLoadedDelegate onLoaded)
	{
		StartCoroutine(Load(url, onLoaded));
	}

	IEnumerator Load(string url, TextureLoadedDelegate onLoaded)
	{
		WWW www = new WWW(url);
		yield return www;
		// Success needs no error text and a non-empty body; the callback gets true even when there
		// is no RawImage to show it.
		bool bSuccess = string.IsNullOrEmpty(www.error) && www.bytes.Length > 0;
		if (bSuccess)
		{
			RawImage image = GetComponent<RawImage>();
			if (image != null)
			{
				// The 2x2 size is only a placeholder: LoadImageIntoTexture resizes the texture to
				// the downloaded image.
				Texture2D tex = new Texture2D(2, 2);
				www.LoadImageIntoTexture(tex);
				image.texture = tex;
			}
		}
		if (onLoaded != null)
		{
			onLoaded(bSuccess);
		}
	}
}
