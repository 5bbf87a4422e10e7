/*
 * A resource key made of a type in the assembly that holds the resource and an id, like
 * ComponentResourceKey, written back to XAML through TorritixResourceKeyConverter.
 */
namespace Torritix.Clarity.Resources
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Torritix.Clarity.Converters;

    /// <summary>
    /// Key of a Clarity resource, found in the assembly of <see cref="ComponentResourceKey.TypeInTargetAssembly"/>.
    /// </summary>
    [TypeConverter(typeof(TorritixResourceKeyConverter))]
    public class TorritixResourceKey : ComponentResourceKey
    {
        /// <summary>
        /// Creates an empty key, for XAML.
        /// </summary>
        public TorritixResourceKey()
        {
        }

        /// <summary>
        /// Creates a key.
        /// </summary>
        /// <param name="typeInTargetAssembly">A type of the assembly that holds the resource.</param>
        /// <param name="resourceId">Id of the resource.</param>
        public TorritixResourceKey(Type typeInTargetAssembly, object resourceId)
            : base(typeInTargetAssembly, resourceId)
        {
        }
    }
}
