namespace ValraFen
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Liste de noms de fichiers en pièce jointe
    /// </summary>
    [ComVisible(true)]
    [Guid("1A490CB5-190F-440E-BD8D-0563F3397DB9")]
    [ProgId("ValraFen.AttachmentCollection")]
    [ClassInterface(ClassInterfaceType.None)]
    [DebuggerDisplay("Count = {Count}")]
    public class AttachmentCollection : IAttachmentCollection, IEnumerable
    {
        /// <summary>
        /// Liste de pièces jointes au message
        /// </summary>
        private readonly List<string> _list;

        /// <summary>
        /// Accesseur en lecture
        /// </summary>
        /// <param name="index">index dans la collection</param>
        /// <returns>le nom du fichier de la pièce jointe</returns>
        public string this[int index]
        {
            get
            {
                // An out-of-range index raises ArgumentOutOfRangeException named "index" instead
                // of the list's own exception, which gives COM callers a stable error.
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
        /// Initialise une nouvelle instance de la classe <see cref="AttachmentCollection"/>
        /// </summary>
        public AttachmentCollection()
        {
            this._list = new List<string>();
        }

        /// <summary>
        /// Ajoute un fichier attachement
        /// </summary>
        /// <param name="fileName">chemin complet sur le fichier</param>
        public void Add(string fileName)
        {
            // The stored path is made absolute against the current directory at the time of the
            // call, so a later change of directory does not change which file is attached. A null,
            // empty or malformed path throws here, before anything is added.
            this._list.Add(System.IO.Path.GetFullPath(fileName));
        }

        /// <summary>
        /// Supprime des pièces jointes
        /// </summary>
        /// <param name="index">index de l'élément à supprimer</param>
        public void Remove(int index)
        {
            this.CheckIndex(index);
            // The element is read first so that the same index check applies as for the indexer.
            this._list.Remove(this._list[index]);
        }

        /// <summary>
        /// nettoie la liste
        /// </summary>
        public void Clear()
        {
            this._list.Clear();
        }

        /// <summary>
        /// Contrôle que l'index est dans l'intervale de la liste
        /// </summary>
        /// <param name="index">index</param>
        private void CheckIndex(int index)
        {
            // Valid indexes run from 0 to Count - 1, so an empty list rejects every index.
            if (index < 0 || index >= this._list.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        #region IEnumerable Membres

        /// <summary>
        /// Permet de parcourir la liste
        /// </summary>
        /// <returns>un IEnumerator</returns>
        public IEnumerator GetEnumerator()
        {
            // The list enumerator is returned boxed as the non-generic IEnumerator, which is what
            // the COM enumeration member (DispId -4) expects.
            return this._list.GetEnumerator();
        }

        #endregion
    }
}
