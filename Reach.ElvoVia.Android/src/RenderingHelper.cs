/*
 * Static helpers for the app font and for screen-size calculations in density-independent pixels,
 * all reading the application context's current resources.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;

namespace Reach.ElvoVia.Android
{
  public class RenderingHelper
  {
    private const float LargeScreenSize = 450f;

    public static Typeface ApplicationTypeface (AssetManager assetManager)
    {
      if (_applicationTypeface == null) 
      {
        // The typeface is loaded once and cached in a static field; later calls return it and
        // ignore the AssetManager passed in.
        _applicationTypeface = Typeface.CreateFromAsset(assetManager, "Fonts/RobotoSlab-Regular.ttf");
      }

      return _applicationTypeface;
    }

    static float Scale
    {
      get
      { 
        return Application.Context.Resources.DisplayMetrics.Density;
      }
    }

    public static int ConvertDpToPixels(float dpValue)
    {
      // At density 1.5, 7 dp gives 10.5, which the cast truncates to 10 pixels.
      return (int)(dpValue * Scale);
    }

    public static float CalculateScreenWidthPercentageInDp(int percentageOfScreen)
    {
      if (percentageOfScreen == 0) 
      {
        return 0f;
      }

      // On a 360 dp wide screen, 25 percent gives 90 dp.
      return ScreenWidthDp * ((float)percentageOfScreen / 100);
    }

    public static bool LargeScreenWidth
    {
      get
      {
        // Only widths strictly above 450 dp count as large, so exactly 450 does not.
        return ScreenWidthDp > LargeScreenSize;
      }
    }
    
    public static bool LargeScreenHeight
    {
      get
      {
        return ScreenHeightDp > LargeScreenSize;
      }
    }

    private static float ScreenWidthDp
    {
      get
      {
        return Application.Context.Resources.Configuration.ScreenWidthDp;
      }
    }

    private static float ScreenHeightDp
    {
      get
      {
        return Application.Context.Resources.Configuration.ScreenHeightDp;
      }
    }

    private static Typeface _applicationTypeface;
  }
}
