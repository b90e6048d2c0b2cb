/*
 * A command over parameterless delegates. The wrappers ignore the WPF command parameter, and the
 * parameterless Execute and CanExecute pass null to the base.
 */
namespace SOLRELIO.GalreVik.Extensions.Wpf
{
  using System;

  public class DelegateCommand : DelegateCommandBase
  {
    public DelegateCommand(Action executeMethod)
      : base(delegate { executeMethod(); }, null)
    {
    }

    public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
    : base(delegate { executeMethod(); }, delegate { return canExecuteMethod(); })
    {
    }

    public void Execute()
    {
      Execute(null);
    }

    public bool CanExecute()
    {
      return CanExecute(null);
    }
  }
}
