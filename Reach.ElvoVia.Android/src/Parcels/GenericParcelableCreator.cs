/*
 * Lets each parcel type supply its CREATOR by wrapping a parcel-reading delegate, such as that
 * type's Parcel constructor.
 */
using System;
using Android.OS;
using Java.Interop;

namespace Reach.ElvoVia.Android.Parcels
{
    public sealed class GenericParcelableCreator<T> : Java.Lang.Object, IParcelableCreator where T : Java.Lang.Object, new()
    {
        private readonly Func<Parcel, T> _createFunc;

        public GenericParcelableCreator(Func<Parcel, T> createFromParcelFunc)
        {
            _createFunc = createFromParcelFunc;
        }

        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return _createFunc(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            // Returns a T array of the given length with every slot null.
            return new T[size];
        }
    }
}
