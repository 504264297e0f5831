using Android.Graphics;

namespace Reach.ElvoVia.Android
{
    /// <summary>
    /// Extension on a file path that decodes the image at a reduced sample size so large photos do
    /// not have to be loaded at full resolution.
    /// </summary>
    public static class BitmapHelper
    {
        // http://stackoverflow.com/questions/2536429/to-decode-a-file-to-a-bitmap-use-too-much-memory-on-android/2536684#2536684
        // http://forums.xamarin.com/discussion/684/scaling-an-image-to-fit-imageview
        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            // First we get the the dimensions of the file on disk
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            // With InJustDecodeBounds set, this call only fills OutWidth and OutHeight and returns
            // no bitmap.
            BitmapFactory.DecodeFile(fileName, options);

            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            var outHeight = options.OutHeight;
            var outWidth = options.OutWidth;
            var inSampleSize = 1;

            // Images already within both limits keep a sample size of 1 and load at full size.
            if (outHeight > height || outWidth > width)
            {
                // Integer division picks the factor from the shorter side, e.g. a 4000x3000 image
                // with height 500 gives 3000/500 = 6, so roughly 666x500 comes back.
                inSampleSize = outWidth > outHeight
                    ? outHeight / height
                    : outWidth / width;
            }

            // Now we will load our image from file
            options.InSampleSize = inSampleSize;

            // Bounds-only mode must be switched off before the second decode, otherwise no pixels
            // are loaded.
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeFile(fileName, options);
        }
    }
}
