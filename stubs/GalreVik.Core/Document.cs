/*
 * Stand-in for the GalreVik ERP core: documents (offers, orders, invoices...) and their lines, as
 * plain records that the data file fills. Amounts are in the document's currency.
 */
namespace SOLRELIO.GalreVik.Core
{
  using System;
  using System.Collections.Generic;
  using System.Xml.Serialization;

  public enum DocItemTypeTot
  {
    Article,
    CumulTHT
  }

  public class Document
  {
    public Journal Journal { get; set; }
    public int? NumDoc { get; set; }
    public DateTime? DateDoc { get; set; }
    public bool? ModeTtc { get; set; }

    // The data file names the parties by alias; the Context resolves them.
    public string TiersFacAlias { get; set; }
    public string TiersLivAlias { get; set; }

    [XmlIgnore]
    public Tiers TiersFac { get; set; }

    [XmlIgnore]
    public Tiers TiersLiv { get; set; }

    public AdresseLiv AdresseLiv { get; set; }
    public string Libelle1 { get; set; }
    public string Libelle2 { get; set; }
    public Devise Devise { get; set; }
    public decimal PrcRemise { get; set; }
    public decimal? MontantRemiseGlobaleDev { get; set; }
    public decimal PrcEscompte { get; set; }
    public decimal? MontantEscompteDev { get; set; }
    public int? DelaiEscompte { get; set; }
    public DateTime? DateEscompte { get; set; }
    public decimal FraisPortDev { get; set; }
    public Tva TvaFraisPort { get; set; }
    public decimal FraisAdminDev { get; set; }
    public Tva TvaFraisAdmin { get; set; }
    public int? DelaiPaiement { get; set; }
    public DateTime? DateEcheance { get; set; }
    public DateTime? DateLivPrev { get; set; }
    public bool? Livre { get; set; }
    public decimal? TotalBrutDev { get; set; }
    public decimal? TotalTaxesDev { get; set; }
    public decimal? TotalHtvaDev { get; set; }
    public decimal? TotalTvaDev { get; set; }
    public decimal? TotalTtcDev { get; set; }
    public List<DocItem> Items { get; set; } = new List<DocItem>();
  }

  public class DocItem
  {
    public DocItemTypeTot? TypeTot { get; set; }
    public int? Poste { get; set; }
    public string RefArticle { get; set; }
    public string RefArtFou { get; set; }
    public string RefArtFab { get; set; }
    public string CodeVentil1 { get; set; }
    public string CodeVentil2 { get; set; }
    public string CodeVentil3 { get; set; }
    public string NumSerie { get; set; }
    public string NumLot { get; set; }
    public decimal? Qu { get; set; }
    public decimal? QuSolde2 { get; set; }
    public string Unite { get; set; }
    public decimal? PrixUnitDev { get; set; }
    public decimal? PrcRemise { get; set; }
    public decimal? PrcRemise2 { get; set; }
    public decimal? PrixNetDev { get; set; }
    public decimal? TotalTaxesDev { get; set; }
    public Tva Tva { get; set; }
    public DateTime? DateLivPrev { get; set; }
    public string RefLivFou { get; set; }
    public string CodePaysOrg { get; set; }
    public string IntraCodeMarch { get; set; }
    public string Libelle { get; set; }
    public string Remarque { get; set; }
  }

  public class Journal
  {
    public string Code { get; set; }
    public TypeJou TypeJou { get; set; }
  }

  public class TypeJou
  {
    public string Code { get; set; }
    public bool AffectCompta { get; set; }
  }

  public class Tva
  {
    public string Code { get; set; }
    public decimal Taux { get; set; }
    public string Comportement { get; set; }
    public string Portee { get; set; }
  }

  public class Devise
  {
    public string Code { get; set; }
  }

  public class AdresseLiv
  {
    public string Nom { get; set; }
    public string Adresse { get; set; }
    public string CodePostal { get; set; }
    public string Localite { get; set; }
    public Pays Pays { get; set; }
  }
}
