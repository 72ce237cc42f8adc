/*
 * XAML markup extension that loads an embedded image by its short name. It prefixes
 * "Chattor.Resources.Images." and searches the assembly of the running Application subclass. For
 * example, Source "logo.png" loads the resource "Chattor.Resources.Images.logo.png".
 */
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Extensions
{
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // With no Source set, the extension yields no image instead of attempting a resource
            // lookup.
            if (Source == null)
            {
                return null;
            }

            return ImageSource.FromResource($"Chattor.Resources.Images.{Source}", Application.Current.GetType().GetTypeInfo().Assembly);
        }
    }
}
