using Android.Content;
using Android.Widget;
using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android.Adapters
{
  /// <summary>
  /// Plain ArrayAdapter for render items with no custom row binding.
  /// </summary>
  public class SurveyRenderControlAdapter : ArrayAdapter<RenderItem>
  {
    private readonly Context context;

    public SurveyRenderControlAdapter(Context cntext, int textViewResourceId) : base(cntext, textViewResourceId)
    {
    context = cntext;
    }

    public SurveyRenderControlAdapter(Context cntext, int textViewResourceId, IList<RenderItem> objects) : base(cntext, textViewResourceId, objects)
    {
    context = cntext;
    }
  }
}
