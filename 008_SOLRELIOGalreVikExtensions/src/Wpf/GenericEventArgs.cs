/*
 * Event arguments that carry one settable value of type T, with a matching handler delegate.
 */
using System;

namespace SOLRELIO.GalreVik.Extensions.Wpf
{
    public delegate void GenericEventHandler<T>(object sender, GenericEventArgs<T> args);

    public class GenericEventArgs<T>: EventArgs
    {
        public T Value { get; set; }
    }
}
