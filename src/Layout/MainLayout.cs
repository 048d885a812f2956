/*
 * Wraps each routed page in a Radzen shell: a RadzenComponents host first, then a RadzenLayout
 * holding NavMenu, a RadzenBody with the page inside a padded div, and a fixed footer. NavMenu
 * supplies the header and sidebar, so their look and behaviour are changed there rather than here.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Radzen.Blazor;

namespace TorneRix.Layout
{
    public class MainLayout : LayoutComponentBase
    {

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Kept outside RadzenLayout and ahead of it, as in BlankLayout, so the same Radzen
            // host is present whichever of the two layouts a page uses.
            __builder.OpenComponent<RadzenComponents>(0);
            __builder.CloseComponent();
            __builder.AddMarkupContent(1, "\r\n");
            __builder.OpenComponent<RadzenLayout>(2);
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<NavMenu>(4);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(5, "\r\n    ");
                __builder2.OpenComponent<RadzenBody>(6);
                __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(8, "div");
                    __builder3.AddAttribute(9, "class", "rz-p-4");
                    __builder3.AddAttribute(10, "b-d2ibmzajhy");
                    // Body is the routed page's content and the only changing part of this shell,
                    // since the footer text is constant.
                    __builder3.AddContent(11, Body);
                    __builder3.CloseElement();
                } ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(12, "\r\n    ");
                __builder2.OpenComponent<RadzenFooter>(13);
                __builder2.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(15, "\r\n        Footer\r\n    ");
                } ));
                __builder2.CloseComponent();
            } ));
            __builder.CloseComponent();
        }
    }
}
