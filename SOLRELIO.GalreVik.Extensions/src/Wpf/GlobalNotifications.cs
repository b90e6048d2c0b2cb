/*
 * Process-wide notification channel. Each T gets its own static event, so handlers for one T never
 * see another T's notifications. Handlers stay referenced until they unsubscribe.
 */
namespace SOLRELIO.GalreVik.Extensions.Wpf
{
  using System;
  using System.Windows;

  public static class GlobalNotifications<T>
  {
    public static event GenericEventHandler<T> NotificationRequest;

    public static void RaiseReportChanged(object sender, T arg)
    {
      // Copying the handler to a local first keeps the null check and the call on the same
      // delegate.
      GenericEventHandler<T> eventHandler = NotificationRequest;
      if (eventHandler != null)
      {
        eventHandler(sender, new GenericEventArgs<T>(arg));
      }
    }
  }

  public class GenericEventArgs<T> : EventArgs
  {
    public T Arg { get; set; }
    public GenericEventArgs(T arg)
    {
      Arg = arg;
    }
  }
}
