/*
 * Base view model that reaches its hosting form only through the CallMethod event: RaiseCallMethod
 * packs a method name and arguments into CallMethodEventArgs, the host's handler may fill in
 * Result, and that Result is returned to the caller, or null when no handler is attached. It holds
 * the database Context, the displayed DataItem and the window Text; assigning Context runs
 * OnContextChanged so subclasses can prepare dependent objects. Menu states are built fresh on
 * each request by letting subclasses fill a new collection.
 */
using System;
using SOLRELIO.GalreVik.Core;

namespace SOLRELIO.GalreVik.Extensions.ExtViews
{
    public static class MethodName
    {
        /// <summary>
        /// These strings are what the host receives in CallMethodEventArgs.MethodName, so they must
        /// match the names its handler checks.
        /// </summary>
        public static readonly string SendMessage = "SendMessage";        
        public static readonly string Close = "Close";        
        public static readonly string FindBitem = "FindBitem";        
        public static readonly string NextBitem = "NextBitem";        
        public static readonly string PreviousBitem = "PreviousBitem";        
    }

    public class CallMethodEventArgs : EventArgs
    {
        public string MethodName { get; private set; }

        public Object[] Args { get; private set; }

        /// <summary>
        /// Starts as null; the host's handler sets it to return a value to the view model.
        /// </summary>
        public Object Result { get; set; }

        /// <summary>
        /// With params, a call that has only a method name still gets a non-null, empty Args array.
        /// </summary>
        public CallMethodEventArgs(string methodName, params object[] args)
        {
            MethodName = methodName;
            Args = args;
            Result = null;
        }
    }
    
    /// <summary>Delegate of method for calling view parent.</summary>
    public delegate void CallMethodEventHandler(object sender, CallMethodEventArgs args);

	
	/// <summary>Base class of ViewModels for ViewHost.View.</summary>
	public abstract class ViewModelBase : ObservableObject{
		// Database context
        private Context _context;

        // Current object displayed by the controller
        private object _dataItem;

        // Window title
        private string _text;
        

		#region Abstract methods and ViewProperties object
		/// <summary>Overridable method to send messages to the controler.</summary>
		/// <param name="message">Message text.</param>
		/// <param name="param"></param>
		/// <param name="senderHwnd">The WinForm control handle, hosting the View. It could be 0.</param>
		public abstract void MessageReceive(string message, string param, long senderHwnd);

		/// <summary>Execute a command from the controller. Commands are defined in the model as standard
		/// commands or commands specific to the model.</summary>
		/// <param name="command">A string command.</param>
		/// <param name="args">Arguments of the command if any, or null.</param>
		public abstract void Execute(string command, object[] args);

		/// <summary>The model needs saving data before closing. Method to be overridden if needed.</summary>
		/// <returns>False to stop the closing process, True to continue.</returns>
		public abstract bool OnClosing();
		#endregion


		#region Context, DataItem and Text, OnContextChanged
		/// <summary>The context is set by the controller when it initializes the model.</summary>
		public Context Context{
			get => _context;
			set{
				_context = value;
				// OnContextChanged runs on every assignment, even when the same context or null is
				// assigned again.
				OnContextChanged();
			}
		}

		/// <summary>Called when context is set.</summary>
		protected virtual void OnContextChanged(){
		}

		/// <summary>Current row displayed in the model.</summary>
		public object DataItem{
			get => _dataItem;
			set{
				_dataItem = value;
				// The event is raised on every assignment, even when the value is unchanged.
				RaisePropertyChanged(nameof(DataItem));
			}
		}

		/// <summary>The WinForm title of the window.</summary>
		public string Text{
			get => _text;
			// Going through SetProperty raises PropertyChanged with the name "Text", letting the
			// host update the window title.
			set => SetProperty(ref _text, value);
		}
		#endregion


		/// <summary>Ask the hosting WinForm to execute a method.</summary>
		/// <param name="methodName">Method name.</param>
		/// <param name="methodParameters">Method parameters.</param>
		protected virtual object RaiseCallMethod(string methodName, params object[] methodParameters)
		{
			// Without a handler, every request returns null, which the CRUD callers treat as a
			// cancelled find or the end of the set.
			if (CallMethod == null)
				return null;
			
			var parameters = new CallMethodEventArgs(methodName, methodParameters);
			// Handlers run synchronously, so Result can be read as soon as the event returns.
			CallMethod(this, parameters);
			return parameters.Result;
		}


		#region BCRUD commands and specific commands sent to BitemModel
		/// <summary>Event sent to the hosting WinForm to call one of its methods.</summary>
		public event CallMethodEventHandler CallMethod;

		/// <summary>Close current ViewModel.</summary>
		public void Close(){
			RaiseCallMethod(MethodName.Close);
		}

		/// <summary>Got to WinForm: Send message relative to current Bitem.</summary>
		/// <param name="message">Message to pass to other window.</param>
		/// <param name="tableName">Table name of current row displayed to email.</param>
		public void SendMessage(string message, string tableName){
			RaiseCallMethod(MethodName.SendMessage, message, tableName);
		}

		#region BCrud Commands
		/// <summary>
		/// The host receives an Args array of two elements: the finder name, then the
		/// finderParameters array as a single element.
		/// </summary>
		public object CallFindBitem(string finderDefName, params object[] finderParameters)
			=> RaiseCallMethod(MethodName.FindBitem, finderDefName, finderParameters);

		/// <summary>
		/// Args has four elements: the finder name, the key field, the current key value, and the
		/// finderParameters array as one element.
		/// </summary>
		public object CallNextBitem(string finderDefName, string keyField, object actualKey, params object[] finderParameters)
			=> RaiseCallMethod(MethodName.NextBitem, finderDefName, keyField, actualKey, finderParameters);

		public object CallPreviousBitem(string finderDefName, string keyField, object actualKey, params object[] finderParameters)
			=> RaiseCallMethod(MethodName.PreviousBitem, finderDefName, keyField, actualKey, finderParameters);
		#endregion

		#region Menus management
		/// <summary>
		/// Subclasses add their own menu entries to the freshly created collection passed in.
		/// </summary>
		protected abstract void UpdateMenuStates(MenuStateCollection menuStates);

        public virtual MenuStateCollection GetMenuStates()
        {
            MenuStateCollection states = new MenuStateCollection();
            // A new collection is built on each call, so no state carries over from earlier
            // requests.
            UpdateMenuStates(states);
            return states;
        }

		#endregion
		#endregion
	}
}
