/*
 * Handler delegate for GenericEventArgs<T>, the event arguments that carry one value of type T.
 */
using System;

namespace SOLRELIO.GalreVik.Extensions.Wpf
{
    public delegate void GenericEventHandler<T>(object sender, GenericEventArgs<T> args);
}
