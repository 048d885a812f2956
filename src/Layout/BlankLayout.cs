/*
 * Renders Radzen's RadzenComponents host and then the routed page's Body right after it, with no
 * header, sidebar, footer or padding around the page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Radzen.Blazor;
using System.Runtime.CompilerServices;

namespace TorneRix.Layout
{
    public class BlankLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<RadzenComponents>(0);
            __builder.CloseComponent();
            __builder.AddMarkupContent(1, "\r\n\r\n");
            __builder.AddContent(2, Body);
        }
    }
}
