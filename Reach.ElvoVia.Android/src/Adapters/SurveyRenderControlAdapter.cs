/*
 * Wraps RenderItem objects in a stock ArrayAdapter, so rows come from the base adapter and the
 * given text view resource.
 */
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
    private readonly Context _context;

    /// <summary>
    /// Starts with an empty item list.
    /// </summary>
    public SurveyRenderControlAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId)
    {
    _context = context;
    }

    public SurveyRenderControlAdapter(Context context, int textViewResourceId, IList<RenderItem> objects) : base(context, textViewResourceId, objects)
    {
    _context = context;
    }
  }
}
