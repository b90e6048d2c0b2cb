/*
 * Stand-in for the GalreVik ERP core: third parties and company parameters, as plain records that
 * the data file fills.
 */
namespace SOLRELIO.GalreVik.Core
{
  public enum TypeTiersEnum
  {
    Client,
    Fournisseur
  }

  /// <summary>How electronic documents reach a third party.</summary>
  public enum EnvEdocMode
  {
    Mail,
    Ftp,
    WinDir,
    Custom
  }

  public class Tiers
  {
    public string Alias { get; set; }
    public string Nom { get; set; }
    public string Adresse { get; set; }
    public string CodePostal { get; set; }
    public string Localite { get; set; }
    public Pays Pays { get; set; }
    public bool AssujettiTva { get; set; }
    public PaysTva PaysTva { get; set; }
    public string NumTva { get; set; }
    public Client Client { get; set; }
    public Fournisseur Fournisseur { get; set; }
  }

  /// <summary>The EDI settings that the client and the supplier records share.</summary>
  public abstract class TiersEdi
  {
    public string Connecteur { get; set; }
    public EnvEdocMode EnvDfediMode { get; set; }
    public string EnvEdiAddress { get; set; }
    public string EnvEdiUsername { get; set; }
    public string EnvEdiPassword { get; set; }
    public bool MailAccuseRecept { get; set; }
    public bool MailAccuseLecture { get; set; }
  }

  public class Client : TiersEdi
  {
    public string EnvEdiSupId { get; set; }
  }

  public class Fournisseur : TiersEdi
  {
    public string EnvEdiCusId { get; set; }
  }

  public class Pays
  {
    public string Code { get; set; }
  }

  public class PaysTva
  {
    public string CodePays { get; set; }
  }

  public class ParamSoc
  {
    public string Denomination { get; set; }
    public string Adresse { get; set; }
    public string CodePostal { get; set; }
    public string Localite { get; set; }
    public string CodePays { get; set; }
    public bool AssujettiTva { get; set; }
    public string CodePaysTva { get; set; }
    public string NumTva { get; set; }
  }
}

namespace SOLRELIO.GalreVik.Core.LocalSettings
{
  public enum SmtpEncryption
  {
    None,
    Ssl
  }

  /// <summary>The settings of this workstation.</summary>
  public class Settings
  {
    public MailSettings Mail { get; set; }
  }

  public class MailSettings
  {
    public string SmtpServer { get; set; }
    public int SmtpPort { get; set; }
    public SmtpEncryption SmtpEncrypt { get; set; }
    public string SmtpUsername { get; set; }
    public string SmtpPassword { get; set; }
    public string SenderMailAddress { get; set; }
    public string SenderName { get; set; }
    public string CciAddress { get; set; }
  }
}
