/*
 * Stand-in for the GalreVik ERP core: business items (Bitem) and their repositories. An item
 * counts as changed from its first property set until it is saved or reloaded.
 */
namespace SOLRELIO.GalreVik.Core
{
  using System;
  using System.ComponentModel;
  using System.Runtime.CompilerServices;
  using System.Xml.Serialization;

  public abstract class Bitem : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public Guid Id { get; set; } = Guid.NewGuid();

    [XmlIgnore]
    public bool IsNew { get; internal set; } = true;

    [XmlIgnore]
    public bool IsChanged { get; internal set; }

    protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
      field = value;
      IsChanged = true;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>A detached copy, with no subscriber.</summary>
    internal Bitem Copy()
    {
      var copy = (Bitem)MemberwiseClone();
      copy.PropertyChanged = null;
      return copy;
    }

    /// <summary>Takes back every property of a saved copy.</summary>
    internal void CopyFrom(Bitem saved)
    {
      foreach (var property in GetType().GetProperties())
      {
        if (property.CanWrite && property.GetSetMethod() != null)
        {
          property.SetValue(this, property.GetValue(saved));
        }
      }

      IsNew = false;
      IsChanged = false;
    }
  }

  public class Article : Bitem
  {
    private string _refArticle;
    private string _libelle;
    private string _refArtFab;

    public string RefArticle { get => _refArticle; set => Set(ref _refArticle, value); }

    public string Libelle { get => _libelle; set => Set(ref _libelle, value); }

    public string RefArtFab { get => _refArtFab; set => Set(ref _refArtFab, value); }

    public override string ToString() => RefArticle;
  }
}

namespace SOLRELIO.GalreVik.Core.Repositories
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>Gives the saved items of one type.</summary>
  public class BitemRepository<T> where T : Bitem
  {
    protected readonly IDictionary<Guid, Bitem> Saved;

    public BitemRepository(IDictionary<Guid, Bitem> saved)
    {
      Saved = saved;
    }

    /// <summary>A copy of the saved item, or null when there is none.</summary>
    public T Get(Guid id)
    {
      return Saved.TryGetValue(id, out var saved) && saved is T ? (T)saved.Copy() : null;
    }

    /// <summary>Copies of every saved item.</summary>
    public IEnumerable<T> GetAll()
    {
      return Saved.Values.OfType<T>().Select(saved => (T)saved.Copy()).ToList();
    }

    /// <summary>Puts the saved values back into the item; an item never saved stays as it is.</summary>
    public void Reload(T bitem)
    {
      if (Saved.TryGetValue(bitem.Id, out var saved))
      {
        bitem.CopyFrom(saved);
      }
    }
  }

  public class ArticleRepository : BitemRepository<Article>
  {
    public ArticleRepository(IDictionary<Guid, Bitem> saved)
      : base(saved)
    {
    }

    public Article Get(string refArticle)
    {
      var saved = Saved.Values.OfType<Article>().FirstOrDefault(a => a.RefArticle == refArticle);
      return saved == null ? null : Get(saved.Id);
    }
  }
}
