using Android.Content;
using Android.Text;
using Reach.ElvoVia.Contracts.Renderer;

namespace Reach.ElvoVia.Android.Render
{
    /// <summary>
    /// Multiline text box; it reuses the whole base layout and changes only the input settings.
    /// </summary>
    public class GcMultiline : GcTextBox
    {
        public GcMultiline(Context context) : base(context) { }

        public override void CreateControl(ISurveyItemController surveyItemController, int textBoxLines)
        {
            base.CreateControl(surveyItemController, textBoxLines);

            // This assignment replaces the whole input type, so the text class goes with the multiline flag.
            TextBox.InputType = InputTypes.ClassText | InputTypes.TextFlagMultiLine;
            // Shows textBoxLines lines; SetSingleLine(false) keeps the box from folding to one
            // line.
            TextBox.SetLines(textBoxLines);
            TextBox.SetSingleLine(false);
        }
    }
}
