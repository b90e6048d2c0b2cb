/*
 * Defines menu-state types and an abstract base that turns host commands into record actions.
 * Execute maps command strings to New, Open, Find, OpenNext, OpenPrevious, Duplicate, Undo, Save
 * and Delete. Every navigation action except Open saves pending changes first, then asks a
 * subclass hook for the next DataItem; for Find, next and previous, a null result leaves the
 * current record in place. Save acts only when IsChanged is true and then broadcasts "Update" or
 * "UpdateNew" through the host, while MessageReceive reacts to such broadcasts by reloading a
 * clean record. Menu enablement is derived from DataItem, IsNew and IsChanged, and deleting and
 * closing both ask the user with a MessageBox.
 */
using SOLRELIO.GalreVik.Extensions.Properties;
using System.Windows.Forms;


namespace SOLRELIO.GalreVik.Extensions.ExtViews
{
    /// <summary>
    /// Hidden can only be set through Set; SetEnable produces only Enabled or Disabled.
    /// </summary>
    public enum MenuStateEnum
    {
        Enabled,
        Disabled,
        Hidden
    }

    public struct MenuState
    {
        public readonly string Name;
        public readonly MenuStateEnum State;

        public MenuState(string name, MenuStateEnum state)
        {
            Name = name;
            State = state;
        }
    }

    public class MenuStateCollection : System.Collections.Generic.IEnumerable<MenuState>
    {
        /// <summary>
        /// Keyed by menu name, so each name holds one entry and a later call for the same name
        /// replaces the earlier one.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, MenuState> _menuStates = new System.Collections.Generic.Dictionary<string, MenuState>();

        public void Set(string name, MenuStateEnum state)
            => _menuStates[name] = new MenuState(name, state);

        /// <summary>
        /// true maps to Enabled and false to Disabled, never to Hidden.
        /// </summary>
        public void SetEnable(string name, bool state)
            => _menuStates[name] = new MenuState(name, (state ? MenuStateEnum.Enabled : MenuStateEnum.Disabled));
    
        /// <summary>
        /// Yields only the stored MenuState values; the keys duplicate their Name fields.
        /// </summary>
        public System.Collections.Generic.IEnumerator<MenuState> GetEnumerator() 
            => _menuStates.Values.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() 
            => _menuStates.Values.GetEnumerator();
    }

    public abstract class CrudViewModelBase : ViewModelBase
    {
        #region ViewModelBase members and BCRUD actions
        /// <summary>
        /// The param and senderHwnd arguments are ignored, so any Update, UpdateNew or Delete
        /// message triggers the check regardless of which record it concerns.
        /// </summary>
        public override void MessageReceive(string message, string param, long senderHwnd)
        {
            // A Bitem has been modified or added. It is assumed that it is the same type as DataItem, and it is assumed
            // that we have received this message after saving the Bitem to database, so it isn't modified anymore
            if (message == "Update" || message == "UpdateNew" || message == "Delete")
            {
                // Only a loaded record with no unsaved edits that already exists is reloaded through
                // Undo, so pending user edits and new records are never overwritten by another
                // window's change, and a window with no record has nothing to reload.
                if (DataItem != null && !IsChanged && !IsNew)
                    Undo();
            }
        }

        protected abstract bool IsNew {get;}
        protected abstract bool IsChanged {get;}

        public override MenuStateCollection GetMenuStates()
        {
            // The base collection already holds the entries from the subclass's UpdateMenuStates;
            // the calls below run afterwards and overwrite any entries with the same names.
            MenuStateCollection menuState = base.GetMenuStates();

            menuState.SetEnable(MenuName.Rec, true);
            menuState.SetEnable(MenuName.RecNew, true);
            menuState.SetEnable(MenuName.RecFind, true);
            menuState.SetEnable(MenuName.RecOpenNext, DataItem != null);
            menuState.SetEnable(MenuName.RecOpenPrevious, DataItem != null);
            menuState.SetEnable(MenuName.RecDup, DataItem != null);
            // Example: a record that is loaded but unedited has IsChanged false, so Save is
            // disabled until the user changes something.
            menuState.SetEnable(MenuName.RecSave, DataItem != null && IsChanged);
            // A new record has never been stored, so Delete stays disabled for it.
            menuState.SetEnable(MenuName.RecDelete, DataItem != null && !IsNew);
            menuState.SetEnable(MenuName.Edt, true);
            // Depends only on IsChanged, so Undo is available whenever there are pending edits.
            menuState.SetEnable(MenuName.EdtUndo, IsChanged);

            return menuState;
        }


        /// <summary>
        /// Unknown commands fall through and are silently ignored; "Open" reads args[0], so it
        /// needs an args array with at least one element.
        /// </summary>
        public override void Execute(string command, object[] args)
        {
            if (command == "New")
                New();

            else if (command == "Open")
                Open(args[0]);

            else if (command == "OpenNext")
                OpenNext();

            else if (command == "OpenPrevious")
                OpenPrevious();

            else if (command == "Find")
                Find();

            else if (command == "Duplicate")
                Duplicate();

            else if (command == "Undo")
                Undo();

            else if (command == "Save")
                Save();

            else if (command == "Delete")
                Delete();
        }
        #endregion
        
        #region Crud methods called by concrete classes
        protected abstract object NewBitem();
        protected abstract object GetBitem(object id);
        /// <summary>
        /// For this hook and the next two, null means the user cancelled or the end of the set was
        /// reached.
        /// </summary>
        protected abstract object FindAndGetBitem();
        protected abstract object GetNextBitem();
        protected abstract object GetPreviousBitem();
        protected abstract object GetDuplicate();
        protected abstract void UndoChanges();
        protected abstract void SaveBitem();
        protected abstract void DeleteBitem();
        #endregion

        #region Protected methods
        /// <summary>
        /// Create a new Bitem.
        /// </summary>
        protected void New()
        {
            // Save current Bitem
            Save();

            // Get the New Bitem
            DataItem = NewBitem();
        }

        /// <summary>
        /// Open the specified Bitem id.
        /// </summary>
        /// <param name="id">The id of Bitem to open</param>
        protected void Open(object id)
        {
            // Unlike the other navigation actions, Open does not save pending changes before
            // replacing DataItem.
            DataItem = GetBitem(id);
        }

        /// <summary>
        /// Find a Bitem and load the first one.
        /// </summary>
        protected void Find()
        {
			// Save current Bitem
			Save();

            // Find and load a Bitem
            object data = FindAndGetBitem();

            // A null result means the find was cancelled, so the current record stays displayed.
            if (data != null)
                DataItem = data;
        }
        
        /// <summary>
        /// Open the next Bitem.
        /// </summary>
        protected void OpenNext()
        {
			// Save current Bitem
			Save();

            // Find and load a Bitem
            object data = GetNextBitem();

            // A null result means there is no next record, so DataItem keeps the current one.
            if (data != null)
                DataItem = data;
        }
        
        /// <summary>
        /// Open the previous Bitem.
        /// </summary>
        protected void OpenPrevious()
        {
			// Save current Bitem
			Save();

            // Find and load a Bitem
            object data = GetPreviousBitem();

            // A null result means there is no previous record, so DataItem keeps the current one.
            if (data != null)
                DataItem = data;
        }

        /// <summary>
        /// Duplicate a Bitem and make a new Bitem in edition.
        /// </summary>
        protected void Duplicate()
        {
            // Save the current Bitem
            Save();

            // Duplicate
            DataItem = GetDuplicate();
        }

        /// <summary>
        /// Undo changes.
        /// </summary>
        protected void Undo()
        {
            // Reverts without a confirmation prompt; MessageReceive also relies on this to reload
            // clean records.
            UndoChanges();
        }
        
        /// <summary>
        /// Save the current Bitem.
        /// </summary>
        protected void Save()
        {
            // With no pending edits, nothing is saved and no message is sent.
            if (IsChanged)
            {
                // Save the current Bitem
                string msgName = IsNew ? "UpdateNew" : "Update";
                // msgName is chosen before SaveBitem runs, while IsNew still describes the record
                // as it was before saving.
                SaveBitem();

                // Send message that Bitem has been updated/added
                RaiseCallMethod(MethodName.SendMessage, msgName);
            }
        }
        
        /// <summary>
        /// Delete the current Bitem.
        /// </summary>
        protected void Delete()
        {
            // Answering No does nothing; answering Yes deletes, broadcasts "Delete" so other
            // windows can react, and closes this window.
            if (MessageBox.Show(Resources.QstDeleteBitem, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Delete the record
                DeleteBitem();

                // Send message that Bitem has been deleted
                RaiseCallMethod(MethodName.SendMessage, "Delete");

                // Close window
                Close();
            }
        }
		
		
		/// <summary>Save data before closing window.</summary>
		/// <returns>Returns true if window can close.</returns>
		public override bool OnClosing(){
			// Exit if no changes
			if (! IsChanged) {return true;}

			// Ask for save
			var result = MessageBox.Show(
				Resources.QstSaveBitem, Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question
			);

			// Cancel closing
			if (result == DialogResult.Cancel){return false;}

			// Save
			if (result == DialogResult.Yes){Save();}
			// Answering No closes without saving; Yes saves first, then allows the close.
			return true;
		}

		#endregion
	}
}
