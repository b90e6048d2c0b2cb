/*
 * Typed command whose wrappers cast the object parameter to T. A parameter of another type throws
 * InvalidCastException, and a null parameter throws when T is a value type.
 */
namespace SOLRELIO.GalreVik.Extensions.Wpf
{
  using System;

  public class DelegateCommand<T> : DelegateCommandBase
  {
    public DelegateCommand(Action<T> executeMethod)
      : base(delegate(object o) { executeMethod((T)o); }, null)
    {
    }

    public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
      : base(delegate(object o) { executeMethod((T)o); }, delegate(object o) { return canExecuteMethod((T)o); })
    {
    }

    public void Execute(T parameter)
    {
      base.Execute(parameter);
    }

    public bool CanExecute(T parameter)
    {
      return base.CanExecute(parameter);
    }
  }
}
