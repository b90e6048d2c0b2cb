/*
 * Base machinery for sending electronic documents to a third party. Create loads a connector
 * subclass from the file named in the third party's Connecteur setting and builds it with the
 * third party, its kind and the context. The subclass takes documents through AddDoc, and Commit
 * runs its CommitWriters once. Send reads the third party's EnvDfediMode and routes the files
 * listed in FileNames to mail, FTP, folder copy or the custom hook, each shaped by virtual hooks.
 * Dispose commits, then deletes every file in FileNames, so sending must happen before disposal.
 */
namespace SOLRELIO.GalreVik.Extensions
{
  using System;
  using System.IO;
  using System.Net;
  using System.Text;

  using Core;

  using Properties;

  /// <summary>
  /// Upload options are read for every FTP file. Only the reference is read-only, so a subclass may
  /// change these properties, for example in OnInitFtp.
  /// </summary>
  public class FtpSettings
  {
    public FtpSendingMethod SendingMethod { get; set; }
    public bool UseBinary { get; set; }
    public bool UsePassive { get; set; }
  }

  public abstract class EdiSender : TiersExtensionBase, IEdiSender, IDisposable
  {
    // Attributes.

    private bool _isCommitted;

    // Abstract Protected Properties.

    protected abstract string[] FileNames { get; }

    // Abstract Public Methods.

    public abstract void AddDoc(Document document, string pdfFile = null);

    // Abstract Protected Methods.

    protected abstract void CommitWriters();

    // Public Static Factory Method
    public static IEdiSender Create(Tiers tiers, TypeTiersEnum typeTiers, Context context)
    {
      return Create(tiers, typeTiers, context, null);
    }

    /// <summary>
    /// A null or empty connectorDir means the application base directory. The connector class needs
    /// a public constructor taking the third party, its kind and the context.
    /// </summary>
    public static IEdiSender Create(Tiers tiers, TypeTiersEnum typeTiers, Context context, string connectorDir)
    {
      return CreateInstance<IEdiSender>(tiers, typeTiers, context, connectorDir);
    }

    public FtpSettings FtpSettings { get; private set; }

    // Constructeur
    public EdiSender(Tiers tiers, TypeTiersEnum typeTiers, Context context)
      : base(tiers, typeTiers, context)
    {
      InitFtpSettings();
    }

    // Public Methods.

    public string GetGalrevikTempDir()
    {
      // Returns a GalreVik folder under the system temp path, creating it on first use.
      string tempDir = Path.Combine(Path.GetTempPath(), "GalreVik");
      if (!Directory.Exists(tempDir))
      {
        Directory.CreateDirectory(tempDir);
      }

      return tempDir;
    }

    public void Commit()
    {
      // The flag runs CommitWriters at most once, so the Commit inside Dispose does nothing after
      // an explicit call.
      if (!this._isCommitted)
      {
        CommitWriters();

        this._isCommitted = true;
      }
    }

    public void Send(string subject, string body)
    {
      EnvEdocMode envEdocMode;
      // The kind of third party picks which record holds the sending mode; an unknown kind throws
      // before any mode is read.
      switch (this.TypeTiers)
      {
        case TypeTiersEnum.Client:
          envEdocMode = this.Tiers.Client.EnvDfediMode;
          break;
        case TypeTiersEnum.Fournisseur:
          envEdocMode = this.Tiers.Fournisseur.EnvDfediMode;
          break;
        default:
          throw new ArgumentOutOfRangeException("typeTiers");
      }

      switch (envEdocMode)
      {
        case EnvEdocMode.Mail:
          SendByMail(subject, body);
          break;
        case EnvEdocMode.Ftp:
          SendByFtp();
          break;
        case EnvEdocMode.WinDir:
          SendFileSystem();
          break;
        case EnvEdocMode.Custom:
          SendCustom();
          break;
        // Any mode outside the four handled ones raises an error naming the third party's kind,
        // name and alias.
        default:
          throw new ApplicationException(
            string.Format(Resources.ErrNoSendMethodForThird, TypeTiersName, Tiers.Nom, Tiers.Alias));
      }
    }

    // Protected Methods.

    protected virtual void SendByMail(string subject, string body)
    {
      var mailSettings = Context.LocalSettings.Get().Mail;

      ISmtpSender sender;
      // Port 465 routes to the System.Web.Mail sender and every other port to SmtpClient; both
      // receive the same settings below.
      if (mailSettings.SmtpPort == 465)
      {
        sender = new SystemWebMail();
      }
      else
      {
        sender = new SystemNetMail();
      }

      sender.MailSettings = mailSettings;
      switch (this.TypeTiers)
      {
        case TypeTiersEnum.Client:
          sender.ToAddress = Tiers.Client.EnvEdiAddress;
          sender.ToName = Tiers.Nom;
          sender.DeliveryReceipt = Tiers.Client.MailAccuseRecept;
          sender.ReadReceipt = Tiers.Client.MailAccuseLecture;
          break;
        case TypeTiersEnum.Fournisseur:
          sender.ToAddress = Tiers.Fournisseur.EnvEdiAddress;
          sender.ToName = Tiers.Nom;
          sender.DeliveryReceipt = Tiers.Fournisseur.MailAccuseRecept;
          sender.ReadReceipt = Tiers.Fournisseur.MailAccuseLecture;
          break;
        default:
          throw new ArgumentOutOfRangeException("typeTiers");
      }

      // The body is always sent as HTML, and every file in FileNames is attached.
      sender.IsBodyHtml = true;
      sender.Attachments = FileNames;

      sender.Send(subject, body);
    }

    private void InitFtpSettings()
    {
      // Defaults are binary transfers, passive mode, and Replace, which maps to UploadFile.
      this.FtpSettings = new FtpSettings()
      {
        UseBinary = true,
        UsePassive = true,
        SendingMethod = FtpSendingMethod.Replace
      };
    }

    protected virtual void SendByFtp()
    {
      string ftpBaseAdress;
      string envEdiUsername;
      string envEdiPassword;

      switch (this.TypeTiers)
      {
        case TypeTiersEnum.Client:
          ftpBaseAdress = FormatFtpUri(this.Tiers.Client.EnvEdiAddress);
          envEdiUsername = this.Tiers.Client.EnvEdiUsername;
          envEdiPassword = this.Tiers.Client.EnvEdiPassword;
          break;
        case TypeTiersEnum.Fournisseur:
          ftpBaseAdress = FormatFtpUri(this.Tiers.Fournisseur.EnvEdiAddress);
          envEdiUsername = this.Tiers.Fournisseur.EnvEdiUsername;
          envEdiPassword = this.Tiers.Fournisseur.EnvEdiPassword;
          break;
        default:
          throw new ArgumentOutOfRangeException("typeTiers");
      }

      // FormatFtpUri has already turned an empty address into null, so this single check covers
      // both cases.
      if (string.IsNullOrEmpty(ftpBaseAdress))
      {
        throw new ArgumentNullException("host");
      }

      // Initialisation du FTP.
      OnInitFtp();

      // Each file gets its own request with KeepAlive off. OnFileSending can skip a file and
      // FormatRemoteFileName can rename it. OnFileSended runs only after that file's upload stream
      // has closed.
      foreach (string filename in FileNames)
      {
        if (OnFileSending())
        {
          string remoteFileName = FormatRemoteFileName(Path.GetFileName(filename));

          var ftpRequest = (FtpWebRequest)WebRequest.Create(ftpBaseAdress + remoteFileName);
          ftpRequest.Credentials = new NetworkCredential(envEdiUsername, envEdiPassword);
          ftpRequest.KeepAlive = false;
          ftpRequest.UseBinary = this.FtpSettings.UseBinary;
          ftpRequest.UsePassive = this.FtpSettings.UsePassive;
          ftpRequest.Method = GetMethod(this.FtpSettings.SendingMethod);

          // Envoi du fichier.
          using (FileStream tempStream = File.OpenRead(filename))
          {
            using (var requestStream = ftpRequest.GetRequestStream())
            {
              // Copies in 2048-byte chunks until Read returns 0 at end of file, writing only the
              // bytes actually read.
              int bufferLength = 2048;
              byte[] buffer = new byte[bufferLength];
              int readLength = tempStream.Read(buffer, 0, bufferLength);
              while (readLength != 0)
              {
                requestStream.Write(buffer, 0, readLength);
                readLength = tempStream.Read(buffer, 0, bufferLength);
              }
            }
          }

          OnFileSended();
        }
      }
    }

    private string FormatFtpUri(string uri)
    {
      if (string.IsNullOrEmpty(uri))
      {
        return null;
      }

      var sb = new StringBuilder();
      if (!uri.ToLower().StartsWith("ftp://"))
      {
        sb.Append("ftp://");
      }

      sb.Append(uri);

      if (!uri.EndsWith("/"))
      {
        sb.Append("/");
      }

      return sb.ToString();
    }

    protected virtual void OnInitFtp()
    {
    }

    protected virtual bool OnFileSending()
    {
      return true;
    }

    protected virtual string FormatRemoteFileName(string localFilename)
    {
      return localFilename;
    }

    protected virtual void OnFileSended()
    {
    }

    /// <summary>
    /// Maps the configured method to its FtpWebRequest verb; an undefined enum value throws.
    /// </summary>
    private string GetMethod(FtpSendingMethod sendingMethod)
    {
      switch (sendingMethod)
      {
        case FtpSendingMethod.Replace:
          return WebRequestMethods.Ftp.UploadFile;
        case FtpSendingMethod.Append:
          return WebRequestMethods.Ftp.AppendFile;
        default:
          throw new ArgumentOutOfRangeException("sendingMethod");
      }
    }

    /// <summary>
    /// Copies every file in FileNames into the third party's folder, with BeforeFilesCopy and
    /// AfterFilesCopy wrapping the loop. An empty address throws before any hook runs.
    /// </summary>
    protected virtual void SendFileSystem()
    {
      string targetDir;
      switch (this.TypeTiers)
      {
        case TypeTiersEnum.Client:
          targetDir = this.Tiers.Client.EnvEdiAddress;
          break;
        case TypeTiersEnum.Fournisseur:
          targetDir = this.Tiers.Fournisseur.EnvEdiAddress;
          break;
        default:
          throw new ArgumentOutOfRangeException("typeTiers");
      }

      if (string.IsNullOrEmpty(targetDir))
      {
        throw new ArgumentNullException("targetDir");
      }

      BeforeFilesCopy();

      foreach (string filename in FileNames)
      {
        if (OnFileCopying())
        {
          string remoteFileName = FormatTargetFileName(Path.GetFileName(filename));

          // Existing targets with the same name are replaced, and the target folder must already
          // exist or File.Copy throws.
          File.Copy(filename, Path.Combine(targetDir, remoteFileName), true);

          OnFileCopied();
        }
      }

      AfterFilesCopy();
    }

    protected virtual void BeforeFilesCopy()
    {
    }

    protected virtual bool OnFileCopying()
    {
      return true;
    }

    protected virtual string FormatTargetFileName(string tempFileName)
    {
      return tempFileName;
    }

    protected virtual void OnFileCopied()
    {
    }

    protected virtual void AfterFilesCopy()
    {
    }

    /// <summary>
    /// Does nothing by default, so the Custom mode sends nothing unless a subclass overrides this.
    /// </summary>
    protected virtual void SendCustom()
    {
    }

    // Disposable Pattern

    /// <summary>
    /// Libération des ressources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Libération des ressources.
    /// </summary>
    /// <param name="disposing">
    /// true  : libère les ressources managées et non managées 
    /// false : libère uniquement les ressources non managées.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
      // Only an explicit Dispose commits; the temporary files are deleted in either case.
      if (disposing)
      {
        Commit();
      }

      DeleteTempFiles();
    }

    /// <summary>
    /// Supprime les fichiers temporaires s'ils existent.
    /// </summary>
    private void DeleteTempFiles()
    {
      // Supression des fichiers temporaires
      foreach (string filename in FileNames)
      {
        // Files that are absent are skipped, so deletion tolerates files that were never written
        // or were already removed.
        if (File.Exists(filename))
        {
          File.Delete(filename);
        }
      }
    }
  }

  /// <summary>
  /// Holds the third party and its kind for extensions, and resolves which connector assembly to
  /// load for them.
  /// </summary>
  public abstract class TiersExtensionBase : ExtensionBase
  {
    // Protected Properties.

    protected Tiers Tiers { get; private set; }

    protected TypeTiersEnum TypeTiers { get; private set; }

    protected string TypeTiersName { get; private set; }

    // Constructeur

    public TiersExtensionBase(Tiers tiers, TypeTiersEnum typeTiers, Context context)
      : base(context)
    {
      if (tiers == null)
      {
        throw new ArgumentNullException("tiers");
      }

      this.Tiers = tiers;
      this.TypeTiers = typeTiers;
      // Any kind other than Client gets the supplier label.
      this.TypeTiersName = typeTiers == TypeTiersEnum.Client ? Resources.Client : Resources.Fournisseur;
    }

    // Internal Static Factory Methods

    internal static T CreateInstance<T>(Tiers tiers, TypeTiersEnum typeTiers, Context context, string assembliesDir)
      where T : class
    {
      if (string.IsNullOrEmpty(assembliesDir))
      {
        assembliesDir = AppDomain.CurrentDomain.BaseDirectory;
      }

      var connectorFilename = GetConnectorFileName(tiers, typeTiers);

      // GetFullPath resolves a relative directory against the current directory before joining it
      // with the connector file name, so conn and X.dll give the current directory\conn\X.dll.
      return AssemblyHelper.CreateInstance<T>(
        Path.Combine(Path.GetFullPath(assembliesDir), connectorFilename), tiers, typeTiers, context);
    }

    /// <summary>
    /// Reads the connector file name from the client or supplier record that matches the kind; an
    /// unknown kind throws.
    /// </summary>
    private static string GetConnectorFileName(Tiers tiers, TypeTiersEnum typeTiers)
    {
      if (tiers == null)
      {
        throw new ArgumentNullException("tiers");
      }

      switch (typeTiers)
      {
        case TypeTiersEnum.Client:
          return tiers.Client.Connecteur;
        case TypeTiersEnum.Fournisseur:
          return tiers.Fournisseur.Connecteur;
        default:
          throw new ArgumentOutOfRangeException("typeTiers");
      }
    }
  }
}
