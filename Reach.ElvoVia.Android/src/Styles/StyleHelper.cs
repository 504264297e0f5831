/*
 * Extension methods that give edit boxes, text views, buttons, radio buttons and check boxes the
 * app's shared look. Many of them load the application typeface through RenderingHelper, set white
 * text and a size in scaled pixels, and pick a background drawable. Paddings and margins are given
 * in dp and converted to pixels with RenderingHelper.ConvertDpToPixels. None keep state: each call
 * mutates only the view passed in, so a later call overrides an earlier one.
 * ChangeWidthIfLargeScreen and SetBackgroundAndMargins assume the view already has layout
 * parameters, while StylePurple creates them when they are missing.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Controller.Render.Enums;

namespace Reach.ElvoVia.Android.Styles
{
    public static class StyleHelper
    {
        /// <summary>
        /// Styles a plain input box with the bordered transparent background, white text at the
        /// caller's size and the same fixed hint colour SetSearchStyle uses. Unlike the other text
        /// helpers, it leaves the typeface unchanged.
        /// </summary>
        public static void SetBackgroundAndText(this EditText editTextBox, float textSize)
        {
            editTextBox.SetBackgroundResource(Resource.Layout.TransparentBackgroundWithWhiteBorder);
            editTextBox.SetTextColor(Color.White);
            editTextBox.SetTextSize(ComplexUnitType.Sp, textSize);
            editTextBox.SetHintTextColor(Color.ParseColor("#D3D3D3"));
        }

        /// <summary>
        /// Search boxes get the application typeface at a fixed 15sp, with the same colours and
        /// border as SetBackgroundAndText.
        /// </summary>
        public static void SetSearchStyle(this EditText editTextBox, Context context)
        {
            var applicationTypeface = RenderingHelper.ApplicationTypeface(context.Assets);
            editTextBox.SetTypeface(applicationTypeface, TypefaceStyle.Normal);
            editTextBox.SetTextSize(ComplexUnitType.Sp, 15);
            editTextBox.SetTextColor(Color.White);
            editTextBox.SetHintTextColor(Color.ParseColor("#D3D3D3"));
            editTextBox.SetBackgroundResource(Resource.Layout.TransparentBackgroundWithWhiteBorder);
        }

        /// <summary>
        /// Top-level headings get 18sp text with 3dp top and bottom padding, and the parent is
        /// drawn with CustomTransparentButton. Subheadings get 15sp, an extra 10dp left and right
        /// padding and the inverted drawable. The background is set on parentLayout, not on the
        /// header itself.
        /// </summary>
        public static void SetQuestionHeaderAppearance(this TextView header, Context context, bool isSubHeading,
            LinearLayout parentLayout)
        {
            var applicationTypeface = RenderingHelper.ApplicationTypeface(context.Assets);

            header.SetTypeface(applicationTypeface, TypefaceStyle.Normal);
            header.SetTextColor(Color.White);
            header.Gravity = GravityFlags.CenterHorizontal;

            if (!isSubHeading)
            {
                header.SetTextSize(ComplexUnitType.Sp, 18);
                header.SetPadding(0, RenderingHelper.ConvertDpToPixels(3), 0, RenderingHelper.ConvertDpToPixels(3));
                parentLayout.SetBackgroundResource(Resource.Drawable.CustomTransparentButton);
            }
            else
            {
                header.SetTextSize(ComplexUnitType.Sp, 15);
                header.SetPadding(RenderingHelper.ConvertDpToPixels(10), RenderingHelper.ConvertDpToPixels(3),
                    RenderingHelper.ConvertDpToPixels(10), RenderingHelper.ConvertDpToPixels(3));
                parentLayout.SetBackgroundResource(Resource.Drawable.CustomTransparentButtonInverted);
            }
        }

        /// <summary>
        /// Defaults to 15sp, and SetTitleBarStyle reuses it at 18sp. GravityFlags.Center centres
        /// the text both horizontally and vertically.
        /// </summary>
        public static void SetStyle(this TextView textView, Context context, float textSize = 15)
        { 
            var applicationTypeface = RenderingHelper.ApplicationTypeface(context.Assets);

            textView.SetTypeface(applicationTypeface, TypefaceStyle.Normal);
            textView.SetTextColor(Color.White);
            textView.SetTextSize(ComplexUnitType.Sp, textSize);
            textView.Gravity = GravityFlags.Center;
        }

        public static void SetTitleBarStyle(this TextView titleBar, Context context)
        {
            SetStyle(titleBar, context, 18);
        }

        /// <summary>
        /// Sets a Textview's max width to prevent long strings from destroying the entire layout.
        /// </summary>
        /// <param name="textView"></param>
        /// <param name="maxWidthInDp"></param>
        public static void SetToScrollIfTooMuchText(this TextView textView, float maxWidthInDp)
        {
            //This should generally only be used with GenerateScreenWidthPercentage.
            if (maxWidthInDp > 0)
                textView.SetMaxWidth(RenderingHelper.ConvertDpToPixels(maxWidthInDp));

            //These three lines are required for the textview text to scroll if the text is too wide.
            textView.SetSingleLine(true);
            // -1 makes the marquee repeat without limit.
            textView.SetMarqueeRepeatLimit(-1);
            textView.Ellipsize = TextUtils.TruncateAt.Marquee;

            // A marquee only scrolls while the view is selected or focused, so this starts the
            // scrolling without any user interaction.
            textView.Selected = true;
        }

        /// <summary>
        /// With no layout parameters yet, the button gets wrap-content width and height. With
        /// existing ones, only the width is reset to wrap-content, and only when changeWidth is
        /// true; the height always survives. Example: StylePurple(ctx, 17, false) on a button with
        /// a fixed width keeps that width.
        /// </summary>
        public static void StylePurple(this Button button, Context context, float textSize = 15, bool changeWidth = true)
        {
            button.SetBackgroundResource(Resource.Drawable.CustomTransparentButton);

            var applicationTypeface = RenderingHelper.ApplicationTypeface(context.Assets);

            button.SetTypeface(applicationTypeface, TypefaceStyle.Normal);
            button.SetTextColor(Color.White);
            button.SetTextSize(ComplexUnitType.Sp, textSize);
            button.Gravity = GravityFlags.Center;

            if (button.LayoutParameters == null)
            {
                button.LayoutParameters = new ViewGroup.LayoutParams(
                    ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            }
            else
            {
                if(changeWidth)
                    button.LayoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
            }
        }

        /// <summary>
        /// Unlike StylePurple, this leaves the background and layout parameters untouched and uses
        /// a fixed 19sp size.
        /// </summary>
        public static void StyleOrange(this Button button, Context context)
        {
            var applicationTypeface = RenderingHelper.ApplicationTypeface(context.Assets);

            button.SetTypeface(applicationTypeface, TypefaceStyle.Normal);
            button.SetTextColor(Color.White);
            button.SetTextSize(ComplexUnitType.Sp, 19);
            button.Gravity = GravityFlags.Center;
        }

        /// <summary>
        /// Acts only on large screens, where it replaces any fixed width with wrap-content and sets
        /// 5dp side padding with zero vertical padding. LayoutParameters must already be set, or
        /// the width assignment throws.
        /// </summary>
        public static void ChangeWidthIfLargeScreen(this Button button)
        {
            if (RenderingHelper.LargeScreenWidth)
            {
                button.LayoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
                button.SetPadding(RenderingHelper.ConvertDpToPixels(5), 0, RenderingHelper.ConvertDpToPixels(5), 0);
            }
        }

        /// <summary>
        /// Fades over 1000 ms. FillAfter keeps the end alpha after the animation ends instead of
        /// snapping back to fromAlpha; for example, (1, 0.5f) leaves the view at half opacity.
        /// </summary>
        public static void AnimateTransparency(this View view, float fromAlpha, float toAlpha)
        {
            var alphaAnimation = new global::Android.Views.Animations.AlphaAnimation(fromAlpha, toAlpha);
            alphaAnimation.Duration = 1000;
            alphaAnimation.FillAfter = true;

            view.StartAnimation(alphaAnimation);
        }

        /// <summary>
        /// Null in gives null out. Mutate gives this drawable its own state so the filter does not
        /// tint other drawables loaded from the same resource; that filtered object is what gets
        /// returned.
        /// </summary>
        public static Drawable ConvertDrawableToGrayScale(Drawable drawable)
        {
            if (drawable == null)
                return null;

            var compatDrawable = drawable.Mutate();

            // SrcIn keeps each pixel's alpha but replaces its colour with gray, so the result is a
            // flat gray silhouette rather than a luminance-based grayscale.
            compatDrawable.SetColorFilter(Color.Gray, PorterDuff.Mode.SrcIn);

            return compatDrawable;
        }

        /// <summary>
        /// Maps each photo action to its own icon: AddMandatory, AddOptional and EditPhoto each
        /// pick a different drawable. The image is then shown on a transparent background, scaled
        /// down to fit when needed but never enlarged.
        /// </summary>
        public static void StylePhotoImage(this ImageButton button, RenderPhotoTypes photoType)
        {
            int drawableId = -1;

            switch (photoType)
            {
                case RenderPhotoTypes.AddMandatory:
                    drawableId = Resource.Drawable.StoreMerchPhoto;
                    break;
                case RenderPhotoTypes.AddOptional:
                    drawableId = Resource.Drawable.CompartorMerchPhoto;
                    break;
                case RenderPhotoTypes.EditPhoto:
                    drawableId = Resource.Drawable.DepotMerchPhoto;
                    break;
            }
            button.SetImageResource(drawableId);
            button.SetBackgroundColor(Color.Transparent);
            button.SetScaleType(ImageView.ScaleType.CenterInside);
        }

        /// <summary>
        /// The casts need LayoutParameters to be margin parameters, which holds only when the group
        /// already sits in a parent that supplies them; otherwise they throw. The result is a 30dp
        /// left margin and a 10dp right margin.
        /// </summary>
        public static void SetBackgroundAndMargins(this RadioGroup radioGroup, Context context)
        {
            //For some reason need to use SetBackgroundDrawable here, not SetBackgroundResource, as the latter
            //insists on being all blue and doesn't let you change it behind the scenes.
            radioGroup.SetBackgroundDrawable(context.Resources.GetDrawable(Resource.Drawable.CustomTransparentButtonInverted));
            //We want the checkboxes to be inset a little from the grey background.
            ((ViewGroup.MarginLayoutParams)radioGroup.LayoutParameters).LeftMargin = RenderingHelper.ConvertDpToPixels(30);
            ((ViewGroup.MarginLayoutParams)radioGroup.LayoutParameters).RightMargin = RenderingHelper.ConvertDpToPixels(10);
        }

        /// <summary>
        /// Sets the custom button image, typeface, colour and size, then picks padding by API
        /// level. Build.VERSION.Sdk is parsed from a string, and if it does not parse the device is
        /// treated as new. Example: "16" gives 35dp left and 0 top and bottom; "19" gives 5dp left
        /// and 6dp top and bottom. The right padding is 3dp in both cases.
        /// </summary>
        public static void SetDrawableImageAndStyle(this RadioButton radioButton, Context context, float textSize = 15)
        {
            radioButton.SetButtonDrawable(Resource.Drawable.RadioButtonImage);

            var applicationTypeface = RenderingHelper.ApplicationTypeface(context.Assets);

            radioButton.SetTypeface(applicationTypeface, TypefaceStyle.Normal);
            radioButton.SetTextColor(Color.White);
            radioButton.SetTextSize(ComplexUnitType.Sp, textSize);

            //Finally starting to get around to splitting up things now necessary because they don't work in newer or older devices.
            bool isOldSdk = false;
            //integer representation of the Sdk number, not using Build.VERSION.SdkInts because it's
            //api level 14 only
            int sdkNumber;
            if (int.TryParse(Build.VERSION.Sdk, out sdkNumber))
            {
                //this padding stuff is necessary because in API level 16- (Jelly Bean) the buttons appear
                //to the left.
                if (sdkNumber < 17)
                {
                    isOldSdk = true;
                }
            }

            if (isOldSdk)
            {
                radioButton.SetPadding(RenderingHelper.ConvertDpToPixels(35), RenderingHelper.ConvertDpToPixels(0),
                    RenderingHelper.ConvertDpToPixels(3), RenderingHelper.ConvertDpToPixels(0));
            }
            else
            {
                radioButton.SetPadding(RenderingHelper.ConvertDpToPixels(5), RenderingHelper.ConvertDpToPixels(6),
                    RenderingHelper.ConvertDpToPixels(3), RenderingHelper.ConvertDpToPixels(6));
            }
        }

        /// <summary>
        /// Mirrors the RadioButton overload but uses the check box drawable; the padding rules and
        /// values are identical.
        /// </summary>
        public static void SetDrawableImageAndStyle(this CheckBox checkBox, Context context, float textSize = 15)
        {
            checkBox.SetButtonDrawable(Resource.Drawable.CheckBoxSelectedDeselectedImage);

            var applicationTypeface = RenderingHelper.ApplicationTypeface(context.Assets);

            checkBox.SetTypeface(applicationTypeface, TypefaceStyle.Normal);
            checkBox.SetTextColor(Color.White);
            checkBox.SetTextSize(ComplexUnitType.Sp, textSize);

            //See description in corresponding code for RadioButton.
            bool isOldSdk = false;
            int sdkNumber;
            if (int.TryParse(Build.VERSION.Sdk, out sdkNumber))
            {                
                if (sdkNumber < 17)
                {
                    isOldSdk = true;
                }
            }

            if (isOldSdk)
            {
                checkBox.SetPadding(RenderingHelper.ConvertDpToPixels(35), RenderingHelper.ConvertDpToPixels(0),
                    RenderingHelper.ConvertDpToPixels(3), RenderingHelper.ConvertDpToPixels(0));
            }
            else
            {
                checkBox.SetPadding(RenderingHelper.ConvertDpToPixels(5), RenderingHelper.ConvertDpToPixels(6),
                    RenderingHelper.ConvertDpToPixels(3), RenderingHelper.ConvertDpToPixels(6));
            }
        }
    }
}
