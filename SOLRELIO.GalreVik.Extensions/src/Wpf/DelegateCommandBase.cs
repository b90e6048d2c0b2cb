/*
 * ICommand implementation holding an execute delegate and an optional can-execute delegate. The
 * explicit ICommand members forward to protected methods, which typed subclasses expose publicly.
 */
namespace SOLRELIO.GalreVik.Extensions.Wpf
{
  using System;
  using System.Windows.Input;

  public abstract class DelegateCommandBase : ICommand
  {
    // Attributes.

    private readonly Action<object> _executeMethod;

    private readonly Func<object, bool> _canExecuteMethod;

    // Event Methods

    public event EventHandler CanExecuteChanged;

    // Constructor

    protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
    {
      if (executeMethod == null)
      {
        throw new ArgumentNullException("executeMethod");
      }

      _executeMethod = executeMethod;
      _canExecuteMethod = canExecuteMethod;
    }

    protected bool CanExecute(Object parameter)
    {
      // With no can-execute delegate, the command is always enabled.
      if (_canExecuteMethod == null)
      {
        return true;
      }

      return _canExecuteMethod(parameter);
    }

    protected void Execute(object parameter)
    {
      _executeMethod(parameter);
    }

    /// <summary>
    /// CanExecuteChanged is raised only here and is not tied to CommandManager, so bound controls
    /// re-query CanExecute only when this is called.
    /// </summary>
    public void RaiseCanExecuteChanged()
    {
        if (CanExecuteChanged != null)
        {
            CanExecuteChanged(this, EventArgs.Empty);
        }
    }

    // ICommand Members

    #region ICommand Members

    bool ICommand.CanExecute(object parameter)
    {
      return CanExecute(parameter);
    }

    void ICommand.Execute(object parameter)
    {
      Execute(parameter);
    }
    #endregion
  }
}
