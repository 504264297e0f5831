// sqlite-net also declares a PreserveAttribute; the models import both namespaces and mean this one.
global using PreserveAttribute = Android.Runtime.PreserveAttribute;
using System;

//
// Summary:
//     When applied to a target, indicates that the target should not be removed by
//     the product linker.
namespace Android.Runtime
{
    /// <summary>
    /// Defined locally so the linker sees an attribute with this name and namespace; Conditional
    /// and AllMembers match its options.
    /// </summary>
    public class PreserveAttribute : Attribute
    {
        public bool Conditional { get; set; }
        public bool AllMembers { get; set; }
    }
}
