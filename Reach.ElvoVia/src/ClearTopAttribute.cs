using System;

namespace Reach.ElvoVia
{
	// Adding this Attribute to ViewModels will allow androids app to determine which views need to be
	// removed from the activity stack
    public class ClearTopAttribute : Attribute
	{
	    public ClearTopAttribute()
	    {

	    }
	}
}
