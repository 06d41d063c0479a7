/*
 * Two values pick the side an image is placed on.
 */
using Xamarin.Forms;

namespace LocalizalosApp.Controls
{
    public enum ImageAlignment
    {
        Left,
        Right
    }
}
