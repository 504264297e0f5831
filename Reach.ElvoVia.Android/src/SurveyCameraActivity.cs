/*
 * A popup that adds photos to a survey question, or replaces one of them, either by taking a
 * camera shot or by picking an existing image. OnCreate reads the question ids, the photo limit
 * and the sequence number from string intent extras and wires the buttons. A chosen button starts
 * an activity for a result, and OnActivityResult takes the file path and merges it into the
 * question's photo list through UpdatePhotos, which saves the list back via SurveyController. The
 * screen closes after an edit, or once the list holds the maximum number of photos.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Java.IO;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android
{
    [Activity(
        Label = "Attach photos",
        Theme = "@style/DialogStyle")]
    public class SurveyCameraActivity : BasePopupActivity
    {
        /// <summary>
        /// Photos are written to a "Reach" folder under the public external Pictures directory.
        /// </summary>
        private static readonly File Dir = new File(
            global::Android.OS.Environment.GetExternalStoragePublicDirectory(
                global::Android.OS.Environment.DirectoryPictures),
            "Reach");

        /// <summary>
        /// Request codes that tell OnActivityResult which launched activity is returning.
        /// </summary>
        public static readonly int TakePhotoId = 0;
        public static readonly int PickImageId = 1000;
        
        /// <summary>
        /// Static so the target file of the camera shot is still known when the result comes back
        /// to OnActivityResult; also kept in the saved state for when the process is recreated.
        /// </summary>
        private static File _file;

        private int _surveyItemId;
        private int? _surveyItemSubjectId;
        private int _maxNumberOfPhotos;
        private int _sequence;
        /// <summary>
        /// 1 means an existing photo is being replaced; any other value means photos are being
        /// added.
        /// </summary>
        private int _isEditingPhoto;

        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.CameraLayout);
        }

        protected override string ActivityTitle
        {
            get
            {
                // _isEditingPhoto is set only here, so OnActivityResult and UpdatePhotos use it
                // only after this getter has run.
                _isEditingPhoto = int.Parse(Intent.GetStringExtra("IsEditingPhoto"));
                return Resources.GetString((_isEditingPhoto == 1) ? Resource.String.TakeNewPhoto : Resource.String.AttachPhotos);
            }
        }

        protected override BaseViewController ViewController
        {
            get { return null; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            OnCreate(bundle, false);
            // Restores the pending camera target after the activity was recreated while the camera
            // was open.
            if (bundle != null && bundle.GetString(PhotoFileKey) != null)
                _file = new File(bundle.GetString(PhotoFileKey));

            // int.Parse throws if one of the required numeric extras is missing or not a number.
            _surveyItemId = int.Parse(Intent.GetStringExtra("SurveyItemId"));
            var surveyItemSubjectId = Intent.GetStringExtra("SurveyItemSubjectId");
            if (!String.IsNullOrWhiteSpace(surveyItemSubjectId))
            {
                _surveyItemSubjectId = int.Parse(surveyItemSubjectId);
                // A subject id of 0 is treated as "no subject", the same as a blank extra.
                if (_surveyItemSubjectId == 0)
                    _surveyItemSubjectId = null;
            }

            _maxNumberOfPhotos = int.Parse(Intent.GetStringExtra("MaxNumberOfPhotos"));
            _sequence = int.Parse(Intent.GetStringExtra("Sequence"));

            // Buttons are wired only if some app can handle an image-capture intent; otherwise
            // none of them responds.
            if (IsThereAnAppToTakePictures())
            {
                CreateDirectoryForPictures();

                var photoButton = FindViewById<Button>(Resource.Id.button_Photo);
                photoButton.StylePurple(this, 17, false);
                photoButton.Click += TakeAPicture;

                var selectButton = FindViewById<Button>(Resource.Id.button_Select);
                selectButton.StylePurple(this, 17, false);
                selectButton.Click += SelectAPicture;
                // The select-from-gallery button is hidden, so only the camera and close buttons
                // are shown.
                selectButton.Visibility = ViewStates.Gone;

                var closeButton = FindViewById<Button>(Resource.Id.btnClose);
                closeButton.StylePurple(this, 17, false);
                closeButton.Click += CloseCameraScreen;
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (_file != null)
                outState.PutString(PhotoFileKey, _file.Path);
        }

        private const string PhotoFileKey = "PhotoFile";

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled or failed result returns before the photo list is loaded, so nothing is
            // saved.
            if (resultCode != Result.Ok) 
                return;

            var thisQuestionsPhotos = SurveyController.GetQuestionPhotos(_surveyItemId, _surveyItemSubjectId);
    
            if(requestCode == TakePhotoId)
            {
                // The media scan broadcast makes the new file visible to gallery apps.
                var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                var contentUri = global::Android.Net.Uri.FromFile(_file);
                mediaScanIntent.SetData(contentUri);
                SendBroadcast(mediaScanIntent);

                UpdatePhotos(thisQuestionsPhotos, _file.Path);
            }
            else if (requestCode == PickImageId)
            {
                if (data != null)
                {
                    var selectedImage = data.Data;
                    // Reads the file path from the "_data" column of the content row returned for
                    // the picked image.
                    var filePathColumn = new[] { "_data" };

                    var cursor = ContentResolver.Query(selectedImage, filePathColumn, null, null, null);
                    cursor.MoveToFirst();
                    var columnIndex = cursor.GetColumnIndex(filePathColumn[0]);
                    var picturePath = cursor.GetString(columnIndex);
                    cursor.Close();

                    UpdatePhotos(thisQuestionsPhotos, picturePath);
                }
            }

            // UpdatePhotos adds to this same list, so Count already includes the new photo.
            // Example: with a maximum of 3 and two photos stored, the third result makes Count 3
            // and the screen closes.
            if (_isEditingPhoto == 1 || thisQuestionsPhotos.Count == _maxNumberOfPhotos)
            {
                Finish();
            }
        }

        private void UpdatePhotos(System.Collections.Generic.List<PhotoInfo> thisQuestionsPhotos, string picturePath)
        {
            if (_isEditingPhoto == 1)
            {
                // In edit mode only the path of the photo with the passed sequence changes. With
                // no match, the list is saved unchanged.
                var photoInfo = thisQuestionsPhotos.FirstOrDefault(p => p.Sequence == _sequence);
                if (photoInfo != null)
                    photoInfo.Path = picturePath;
            }
            else
            {
                // New photos take the current count as their sequence. With photos 0 and 1
                // present, the new one gets 2.
                var seq = thisQuestionsPhotos.Count;
                thisQuestionsPhotos.Add(new PhotoInfo(System.Guid.NewGuid().ToString(), seq, -1, _surveyItemSubjectId, picturePath));
            }

            SurveyController.UpdateQuestionPhotos(_surveyItemId, _surveyItemSubjectId, thisQuestionsPhotos);
        }

        private bool IsThereAnAppToTakePictures()
        {
            var intent = new Intent(MediaStore.ActionImageCapture);
            var availableActivities = PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);

            // A null result or an empty list both mean no camera app.
            return availableActivities != null && availableActivities.Count > 0;
        }

        private void CreateDirectoryForPictures()
        {
            if (!Dir.Exists())
            {
                Dir.Mkdirs();
            }
        }

        private void TakeAPicture(object sender, System.EventArgs eventArgs)
        {
            var intent = new Intent(MediaStore.ActionImageCapture);

            // The file name is a timestamp to the second, so two shots in the same second use the
            // same name.
            _file = new File(Dir, string.Format("Photo_{0}.jpg", System.DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss")));

            // ExtraOutput tells the camera app to write the full image to _file instead of
            // returning a thumbnail.
            intent.PutExtra(MediaStore.ExtraOutput, global::Android.Net.Uri.FromFile(_file));

            StartActivityForResult(intent, TakePhotoId);
        }      

        private void SelectAPicture(object sender, System.EventArgs eventArgs)
        {
            Intent = new Intent();
            Intent.SetType("image/*");
            Intent.SetAction(Intent.ActionGetContent);
            // Opens a chooser over apps that return any image type. The result arrives with
            // PickImageId.
            StartActivityForResult(Intent.CreateChooser(Intent, "Select Picture"), PickImageId);
        }

        private void CloseCameraScreen(object sender, System.EventArgs eventArgs)
        {
            Finish();
        }
    }
}
