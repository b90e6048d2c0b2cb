/*
 * Stand-in for the GalreVik ERP core (SOLRELIO.GalreVik.Core), the host that loads the extensions.
 * It is not the ERP: it holds the data of one small XML file (see Database) in memory, with only
 * the members that the extensions, the connector and their callers use.
 */
namespace SOLRELIO.GalreVik.Core
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Xml.Serialization;

  using Repositories;

  /// <summary>The database context: one company's data, read from a Database file.</summary>
  public class Context
  {
    // Saved copies of the business items, by id.
    private readonly Dictionary<Guid, Bitem> _saved = new Dictionary<Guid, Bitem>();

    public Context(Database data)
    {
      Data = data;
      ParamSoc = new Setting<ParamSoc>(data.ParamSoc);
      LocalSettings = new Setting<LocalSettings.Settings>(data.LocalSettings);
      Articles = new ArticleRepository(_saved);

      // Documents name their parties by alias; an absent delivery party is the invoiced one.
      foreach (var document in data.Documents)
      {
        document.TiersFac = data.Tiers.FirstOrDefault(t => t.Alias == document.TiersFacAlias);
        document.TiersLiv = data.Tiers.FirstOrDefault(t => t.Alias == document.TiersLivAlias) ?? document.TiersFac;
      }

      foreach (var article in data.Articles)
      {
        Save(article);
      }
    }

    public static Context Load(string fileName)
    {
      using (var stream = File.OpenRead(fileName))
      {
        return new Context((Database)new XmlSerializer(typeof(Database)).Deserialize(stream));
      }
    }

    public Database Data { get; private set; }

    public Setting<ParamSoc> ParamSoc { get; private set; }

    public Setting<LocalSettings.Settings> LocalSettings { get; private set; }

    public ArticleRepository Articles { get; private set; }

    /// <summary>Stores a copy of the item; it is then neither new nor changed.</summary>
    public void Save(Bitem bitem)
    {
      bitem.IsNew = false;
      bitem.IsChanged = false;
      _saved[bitem.Id] = bitem.Copy();
    }

    public void Delete(Bitem bitem)
    {
      _saved.Remove(bitem.Id);
    }
  }

  /// <summary>A setting of which the company has one.</summary>
  public class Setting<T>
  {
    private readonly T _value;

    public Setting(T value)
    {
      _value = value;
    }

    public T Get() => _value;
  }

  /// <summary>The root of the data file.</summary>
  public class Database
  {
    public ParamSoc ParamSoc { get; set; }

    public LocalSettings.Settings LocalSettings { get; set; }

    public List<Tiers> Tiers { get; set; } = new List<Tiers>();

    public List<Article> Articles { get; set; } = new List<Article>();

    public List<Document> Documents { get; set; } = new List<Document>();
  }
}
