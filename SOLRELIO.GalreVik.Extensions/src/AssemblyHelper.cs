/*
 * Loads a connector assembly from a file path and instantiates an exported type assignable to T,
 * optionally also matching a class name, passing args to its constructor. A missing file throws
 * FileNotFoundException, and finding no matching type throws ApplicationException with a localized
 * message.
 */
namespace SOLRELIO.GalreVik.Extensions
{
  using System;
  using System.IO;
  using System.Reflection;

  using Properties;

  internal static class AssemblyHelper
  {
    public static T CreateInstance<T>(string assemblyPath, params object[] args)
      where T : class
    {
      if (!File.Exists(assemblyPath))
      {
        throw new FileNotFoundException(string.Format(Resources.FileNotFound, assemblyPath));
      }

      var extensionsAssembly = Assembly.LoadFrom(assemblyPath);
      var instanceType = typeof(T);
      // The first assignable type in the order reflection returns wins, so an assembly holding
      // several implementations of T yields whichever comes first.
      foreach (var exportedType in extensionsAssembly.GetExportedTypes())
      {
        if (instanceType.IsAssignableFrom(exportedType))
        {
          // Activator needs a public constructor matching args; otherwise it throws instead of
          // trying the next type.
          return (T)Activator.CreateInstance(exportedType, args);
        }
      }

      throw new ApplicationException(
        string.Format(Resources.ClassNotFound, instanceType.Name, Path.GetFileName(assemblyPath)));
    }

    public static T CreateInstanceByName<T>(string assemblyPath, string className, params object[] args)
      where T : class
    {
      if (!File.Exists(assemblyPath))
      {
        throw new FileNotFoundException(string.Format(Resources.FileNotFound, assemblyPath));
      }

      var extensionsAssembly = Assembly.LoadFrom(assemblyPath);
      var instanceType = typeof(T);
      foreach (var exportedType in extensionsAssembly.GetExportedTypes())
      {
        // The match uses the simple type name, case-sensitive, without the namespace.
        if (instanceType.IsAssignableFrom(exportedType) && exportedType.Name == className)
        {
          return (T)Activator.CreateInstance(exportedType, args);
        }
      }

      throw new ApplicationException(
        string.Format(
          Resources.NamedClassNotFound, className, instanceType.Name, Path.GetFileName(assemblyPath)));
    }
  }
}
