/*
 * Adds one conversion to the standard TypeConverter behaviour: it reports that conversion to
 * MarkupExtension is possible when the context is an IValueSerializerContext, and converts a key to
 * {x:Static Type.ResourceId} there. Every other query, and ConvertFrom, is passed to the base class.
 */
namespace Torritix.Clarity.Converters
{
    using System;
    using System.ComponentModel;
    using System.Windows.Markup;
    using Torritix.Clarity.Resources;

    internal class TorritixResourceKeyConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // A null source type throws instead of being passed on to the base check.
            if (sourceType == null)
            {
                throw new ArgumentNullException("sourceType");
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            // Both conditions are needed; with any other kind of context, the base class answers.
            if ((destinationType == typeof(MarkupExtension)) && (context is IValueSerializerContext))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Checked first, so a null destination throws even before the MarkupExtension test.
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            // In that case the value must be a TorritixResourceKey; otherwise ArgumentException is
            // thrown before any serializer is looked up.
            if ((destinationType == typeof(MarkupExtension)) && this.CanConvertTo(context, destinationType))
            {
                if (!(value is TorritixResourceKey))
                {
                    throw new ArgumentException("ResourceID must be of type TorritixResourceKey", "value");
                }
                IValueSerializerContext serializerContext = context as IValueSerializerContext;
                if (serializerContext != null)
                {
                    // Asks the context for the value serializer registered for Type, which writes the
                    // key's type as XAML names it: the key becomes {x:Static Type.ResourceId}.
                    ValueSerializer typeSerializer = serializerContext.GetValueSerializerFor(typeof(Type));
                    if (typeSerializer != null)
                    {
                        TorritixResourceKey key = (TorritixResourceKey)value;
                        return new StaticExtension(typeSerializer.ConvertToString(key.TypeInTargetAssembly, serializerContext) + "." + key.ResourceId);
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
