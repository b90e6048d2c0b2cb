/*
 * Lets the compiler emit extension methods such as ToVbColor where the framework lacks this
 * attribute.
 */
namespace System.Runtime.CompilerServices
{
    using System;

    public class ExtensionAttribute : Attribute
    {
    }
}
