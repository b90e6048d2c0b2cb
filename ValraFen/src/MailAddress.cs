namespace ValraFen
{
    using System;
    using System.Net.Mail;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Une adresse mail
    /// </summary>
    [ComVisible(true)]
    [Guid("ADCD5934-06F2-4E7B-ABC6-135C87C658AE")]
    [ProgId("ValraFen.MailAddress")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MailAddress : IMailAddress
    {
        /// <summary>
        /// Accesseur en lecture sur l'ardesse mail de l'expéditeur
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur le nom affichable de l'expéditeur
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Accesseur en lecture sur un texte formaté <i>"DisplayName" &lt;Address&gt;</i>
        /// </summary>
        public string MailText
        {
            get
            {
                // Without a display name only the bare address is returned, with no empty "<>"
                // wrapper.
                if (String.IsNullOrEmpty(this.DisplayName))
                {
                    return this.Address;
                }
                else
                {
                    return String.Format("{0} <{1}>", this.DisplayName, this.Address);
                }
            }
        }

        /// <summary>
        /// Accesseur en lecture sur un texte formaté <i>"DisplayName" [Address]</i>
        /// </summary>
        public string DisplayText
        {
            get
            {
                if (String.IsNullOrEmpty(this.DisplayName))
                {
                    return this.Address;
                }
                else
                {
                    return String.Format("{0} [{1}]", this.DisplayName, this.Address);
                }
            }
        }

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="MailAddress"/>
        /// </summary>
        /// <param name="address">l'adresse mail</param>
        /// <param name="displayName">le nom associé à l'adresse</param>
        internal MailAddress(string address, string displayName)
        {
            System.Net.Mail.MailAddress parsed;
            if (String.IsNullOrEmpty(displayName))
            {
                // The framework parser validates the address and throws FormatException when it is
                // malformed, so an instance never holds an unparsed address.
                parsed = new System.Net.Mail.MailAddress(address);
            }
            else
            {
                parsed = new System.Net.Mail.MailAddress(address, displayName);
            }

            this.Address = parsed.Address;
            this.DisplayName = parsed.DisplayName;
        }
    }
}
