/*
 * Static helpers for photos. They set a photo's extension and MIME type from a file name, and read
 * a stream fully into a byte array.
 */
using System;
using System.IO;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Controller
{
    public static class PhotoHelper
    {
		public static Photo CreateNewPhoto(string fileName)
		{
			var photo = new Photo ();
			MakePhoto (photo, fileName);
			return photo;
		}

		public static void MakePhoto(Photo photo, string fileName)
		{
			// work out the image type first
			photo.ContentExtension = Path.GetExtension (fileName).ToLower();
			// The extension was lower-cased above, so "IMG.JPG" matches ".jpg" and gets
			// image/jpeg. Any unlisted extension throws, after ContentExtension has already been
			// set.
			switch (photo.ContentExtension)
			{
			case ".jpeg":
			case ".jpg":
				photo.ContentType = "image/jpeg";
				break;
			case ".gif":
				photo.ContentType = "image/gif";
				break;
			case ".png":
				photo.ContentType = "image/png";
				break;
			case ".tif":
				photo.ContentType = "image/tiff";
				break;
			case ".bmp":
				photo.ContentType = "image/bmp";
				break;
			default:
				throw new NotSupportedException (fileName);
			}
		}

		/// <summary>
		/// Copies from the stream's current position to its end.
		/// </summary>
		public static byte[] StreamToByteArray(Stream stream)
		{
			byte[] buffer;
			using (var mem= new MemoryStream())
			{
				stream.CopyTo(mem);
				buffer = mem.ToArray();
			}
			return buffer;
		}
	}
}
