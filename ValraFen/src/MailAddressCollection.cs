namespace ValraFen
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// liste de noms avec une adresse mail
    /// </summary>
    [ComVisible(true)]
    [Guid("3A9E8BF0-2475-4424-B778-C2C57D234D6D")]
    [ProgId("ValraFen.MailAddressCollection")]
    [ClassInterface(ClassInterfaceType.None)]
    [DebuggerDisplay("Count = {Count}")]
    public class MailAddressCollection : IMailAddressCollection, IEnumerable
    {
        /// <summary>
        /// Liste des destinataires
        /// </summary>
        private readonly List<IMailAddress> _list;

        /// <summary>
        /// Accesseur en lecture unitaire sur une adresse mail
        /// </summary>
        /// <param name="index">index dans la collection</param>
        /// <returns>l'adresse mail</returns>
        public IMailAddress this[int index]
        {
            get
            {
                CheckIndex(index);
                return this._list[index];
            }
        }

        /// <summary>
        /// Accesseur en lecture sur le nombre d'éléments dans la collection
        /// </summary>
        public int Count
        {
            get { return this._list.Count; }
        }

        /// <summary>
        /// Accesseur sur le texte à concaténer
        /// </summary>
        public string AddressesString
        {
            get
            {
                StringBuilder text = new StringBuilder();
                bool isFirst = true;
                // The foreach casts each entry to the concrete MailAddress. This holds only
                // because Add always stores that type.
                foreach (MailAddress address in this._list)
                {
                    if (!isFirst)
                    {
                        // Entries are joined with "; ", with no separator before the first one. An
                        // empty list gives "".
                        text.Append("; ");
                    }
                    text.Append(address.MailText);
                    isFirst = false;
                }

                return text.ToString();
            }

            set
            {
                // Setting the string replaces the whole list. Null or empty leaves the list empty.
                this.Clear();

                if (String.IsNullOrEmpty(value))
                {
                    return;
                }

                // ';' separates the entries, and so does ',' once the entry holds an address, so a
                // display name that contains a comma ("Dupont, Anne <anne@x.com>") stays whole.
                string[] entries = Regex.Split(value, "[;]|(?<=@[^,;]*),");
                foreach (string adr in entries)
                {
                    if (!string.IsNullOrWhiteSpace(adr))
                    {
                        // Each part is parsed with no display name. The parser trims spaces and
                        // takes a name written as "Name <addr>", and an invalid part throws
                        // partway through, leaving the earlier entries added.
                        this.Add(adr, null);
                    }
                }
            }
        }

        /// <summary>
        /// Accesseur en lecture sur le texte à afficher sur le message
        /// </summary>
        public string DisplayAddressesString
        {
            get
            {
                StringBuilder text = new StringBuilder();
                bool isFirst = true;
                foreach (MailAddress address in this._list)
                {
                    if (!isFirst)
                    {
                        text.Append("; ");
                    }
                    text.Append(address.DisplayText);
                    isFirst = false;
                }

                return text.ToString();
            }
        }

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="MailAddressCollection"/>
        /// </summary>
        public MailAddressCollection()
        {
            this._list = new List<IMailAddress>();
        }

        /// <summary>
        /// Ajoute un destinataire à la liste
        /// </summary>
        /// <param name="address">adresse mail du destinataire</param>
        /// <param name="displayName">nom du destinataire</param>
        public void Add(string address, string displayName)
        {
            // The entry is parsed immediately, so an invalid address throws and nothing is added.
            this._list.Add(new MailAddress(address, displayName));
        }

        /// <summary>
        /// Supprime un destinataire de la liste
        /// </summary>
        /// <param name="index">index dans la collection</param>
        public void Remove(int index)
        {
            CheckIndex(index);
            this._list.Remove(this._list[index]);
        }

        /// <summary>
        /// Vide la collection
        /// </summary>
        public void Clear()
        {
            this._list.Clear();
        }

        /// <summary>
        /// Contrôle sur l'index
        /// </summary>
        /// <param name="index">index pour un élément dans la liste</param>
        private void CheckIndex(int index)
        {
            // The index must be between 0 and Count - 1.
            if (index < 0 || index >= this._list.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        #region IEnumerable Membres

        /// <summary>
        /// Retourn un IEnumerator sur la liste
        /// </summary>
        /// <returns>un IEnumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        #endregion
    }
}
