/*
 * Base for extensions that need the application Context. It rejects a null context at
 * construction, so subclasses can use Context without checking.
 */
namespace SOLRELIO.GalreVik.Extensions
{
  using System;
  using Core;

  public abstract class ExtensionBase
  {
    // Protected Properties.

    protected Context Context { get; private set; }

    // Constructor.

    public ExtensionBase(Context context)
    {
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }

      this.Context = context;
    }
  }
}
