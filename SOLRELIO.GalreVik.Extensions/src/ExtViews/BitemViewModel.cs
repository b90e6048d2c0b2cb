/*
 * Binds one record of type T to the CRUD base by filling in its abstract hooks: records are loaded
 * and reloaded through a repository, saved and deleted through the Context, and ids returned by
 * the host's finder are converted with TypeConverter.ToGuid before loading. The repository is
 * fetched whenever Context is assigned, so Context must be set before any record is opened or
 * undone. Every record it creates or loads is subscribed to, so that any property change rebuilds
 * the window title and then calls the overridable OnBitemPropertyChanged hook.
 */
using System;
using System.ComponentModel;
using SOLRELIO.GalreVik.Core;
using SOLRELIO.GalreVik.Core.Repositories;
using SOLRELIO.GalreVik.Extensions.Properties;


namespace SOLRELIO.GalreVik.Extensions.ExtViews
{
    /// <summary>
    /// T needs a public parameterless constructor because NewBitem creates records with new T().
    /// </summary>
    public abstract class BitemViewModel<T> : CrudViewModelBase where T : Bitem, new() {
		#region Abstract members
		/// <summary>
		/// Starts every window title and fills the not-found error message.
		/// </summary>
		protected abstract string FriendlyName { get; }
        protected abstract BitemRepository<T> GetRepository();
        /// <summary>
        /// Passed to every find, next and previous request that the host answers.
        /// </summary>
        protected abstract string FinderName { get; }
        /// <summary>
        /// The field name and the current key value tell the host where the current record sits
        /// when it looks for the next or previous one.
        /// </summary>
        protected abstract string BusinessKeyFieldName { get; }
        protected abstract object BusinessKeyValue { get; }
        #endregion
        
		#region Protected properties
		/// <summary>
		/// Stays null until Context is set, so GetBitem and UndoChanges throw a null reference
		/// before then.
		/// </summary>
		protected BitemRepository<T> Repository { get; private set; }
        /// <summary>
        /// The current record; NewBitem and GetBitem also return it for the base to store as
        /// DataItem, so both refer to the same object.
        /// </summary>
        protected T Bitem { get; private set; }
        #endregion

        protected override void OnContextChanged()
        {
            Repository = GetRepository();
        }
        
		#region CrudViewModelBase members
		/// <summary>
		/// Override to change the record part of the title; by default it is the record's ToString.
		/// </summary>
		protected virtual string BitemText { get { return Bitem.ToString(); } }

        /// <summary>
        /// When no record is loaded, it counts as neither new nor changed, so the base's Save does
        /// nothing and its menu logic sees no pending edits.
        /// </summary>
        protected override bool IsNew { get { return Bitem == null ? false : Bitem.IsNew; } }

        protected override bool IsChanged { get { return Bitem == null ? false : Bitem.IsChanged; } }

        protected override object NewBitem() {
			// Instantiate a new Bitem
			Bitem = new T();
			// Subscribing before the first title refresh means every later edit updates the title
			// right away.
			Bitem.PropertyChanged += Bitem_PropertyChanged;
			
			RefreshText();
			return Bitem;
		}
        
		/// <summary>
		/// Open the specified Bitem id.
		/// </summary>
		/// <param name="id">The Bitem id to open.</param>
		protected override object GetBitem(object id) {
			// Get the Bitem
			Bitem = Repository.Get(TypeConverter.ToGuid(id));

			// A missing id becomes an exception whose message is the IntrouvableBitem resource
			// formatted with FriendlyName.
			if (Bitem == null)
				throw new Exception(string.Format(Resources.IntrouvableBitem, FriendlyName));

			Bitem.PropertyChanged += Bitem_PropertyChanged;
			RefreshText();
			return Bitem;
		}

		/// <summary>
		/// Save the record.
		/// </summary>
		protected override void SaveBitem() {
			// Save changes
			Context.Save(Bitem);
			// Rebuilds the title from whatever IsNew and IsChanged report after the save.
			RefreshText();
		}

		/// <summary>
		/// Undo changes.
		/// </summary>
		protected override void UndoChanges() {
			// Bitem is not replaced here, so the existing subscription and DataItem keep pointing
			// at the same object while the title is rebuilt.
			Repository.Reload(Bitem);
			RefreshText();
		}

		/// <summary>
		/// Delete the current Bitem.
		/// </summary>
		protected override void DeleteBitem() {
			// Delete the current Bitem
			Context.Delete(Bitem);
		}

		/// <summary>
		/// Find a Bitem and load the first one.
		/// </summary>
		protected override object FindAndGetBitem() {
			// Find a Bitem
			object data = CallFindBitem(FinderName);
			
			// User can cancel find
			if (data == null)
				return null;

			// Load the Bitem
			return GetBitem(TypeConverter.ToGuid(data));
		}

		/// <summary>
		/// Open the next Bitem.
		/// </summary>
		protected override object GetNextBitem() {
			// Get the next Bitem
			object data = CallNextBitem(FinderName, BusinessKeyFieldName, BusinessKeyValue);
			
			// End of set
			if (data == null)
				return null;

			// Load the Bitem
			return GetBitem(TypeConverter.ToGuid(data));
		}

		/// <summary>
		/// Open the previous Bitem.
		/// </summary>
		protected override object GetPreviousBitem() {
			// Get the previous Bitem
			object data = CallPreviousBitem(FinderName, BusinessKeyFieldName, BusinessKeyValue);
			
			// End of set
			if (data == null)
				return null;

			// Load the Bitem
			return GetBitem(TypeConverter.ToGuid(data));
		}

		/// <summary>
		/// Duplicate a Bitem and make a new Bitem in edition.
		/// </summary>
		protected override object GetDuplicate() {
			// Keep the current Bitem's values, but not its Id, in a new Bitem
			T current = Bitem;
			NewBitem();
			foreach (var property in typeof(T).GetProperties())
				if (property.Name != nameof(Bitem.Id) && property.CanWrite && property.GetSetMethod() != null)
					property.SetValue(Bitem, property.GetValue(current));

			return Bitem;
		}
		#endregion

		#region Private members
		private void Bitem_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Refresh window text
			RefreshText();
			// The hook runs after the title is refreshed, so overrides see the updated Text.
			OnBitemPropertyChanged(e);
		}

		protected virtual void OnBitemPropertyChanged(PropertyChangedEventArgs e)
		{
			
        }

        /// <summary>
        /// Reads Bitem.IsNew, so it must only run after a record has been assigned.
        /// </summary>
        private void RefreshText() {
			// Refresh window text
			string name = Bitem.IsNew ? Resources.Nouveau : BitemText;
			string changed = IsChanged ? "*" : string.Empty;
			// Example: FriendlyName "Client", an existing record whose BitemText is "C001", with
			// unsaved edits, gives "Client - C001*"; a new record shows the Nouveau resource text
			// in place of BitemText.
			Text = $"{FriendlyName} - {name}{changed}"; 
		}
		#endregion
	}
}
