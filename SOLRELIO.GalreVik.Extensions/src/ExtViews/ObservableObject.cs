/*
 * Base for classes that raise PropertyChanged: SetProperty stores the value and raises the event
 * with the calling property's name, supplied by CallerMemberName.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SOLRELIO.GalreVik.Extensions.ExtViews
{
    [Serializable]
    public abstract class ObservableObject
    {
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event on every call, even when the new value equals the old one.
        /// </summary>
        protected void SetProperty<T>(ref T property, T value, [CallerMemberName]string propertyName = "")
        {
            property = value;
            RaisePropertyChanged(propertyName);
        }
        
        protected virtual void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
